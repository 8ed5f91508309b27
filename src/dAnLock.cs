/*
 * Savings dialog: the player enters a coin amount, GameManager checks it, and after confirmation
 * the coins are banked and any items this unlocks are listed. confirmAnLock builds the item list
 * from GameManager.anLockItemData against the current unlock number, and it is run again after a
 * save that unlocks something. The amount stays in saving between OnSubmit and ShowResult, so
 * ShowResult banks whatever the last OnSubmit parsed.
 */
using UnityEngine;

public class dAnLock : MonoBehaviour
{

    // =====================================================
    [SerializeField]
    bool firstFlag;
    [SerializeField]
    GameObject anlock;
    [SerializeField]
    GameObject confirm;
    [SerializeField]
    GameObject result;
    [SerializeField]
    GameObject ok;
    [SerializeField]
    GameObject ng;

    [SerializeField]
    Transform anlockIcon;

    [SerializeField]
    UILabel name;
    [SerializeField]
    UILabel value;

    [SerializeField]
    UILabel conf;
    [SerializeField]
    UILabel resultLabel;

    [SerializeField]
    UIInput myInput;

    [SerializeField]
    int tempAnlockNum;

    /// <summary>
    /// Amount parsed by OnSubmit and used again by ShowConfirm and ShowResult.
    /// </summary>
    [SerializeField]
    int saving;
    [SerializeField]
    UIScrollView anlockView;
    [SerializeField]
    UIScrollView resultView;

    // Use this for initialization 
    void Start() {
        confirmAnLock();
        firstFlag = true;
    }

   void confirmAnLock() {
        if (firstFlag &&
            tempAnlockNum == SingletonMonoBehaviourFast<GameManager>.Instance.getAnLockNumber()) {
            return;
        }
        tempAnlockNum = SingletonMonoBehaviourFast<GameManager>.Instance.getAnLockNumber();
        // Both texts start as null; C# string concatenation treats null as empty, so the first
        // append works.
        string nameText = null;
        string valueText = null;
        int i = 0;
        foreach (AnLockItemData adata in SingletonMonoBehaviourFast<GameManager>.Instance.anLockItemData) {
            // Entry 0 is skipped, and entry i fills row i and icon child i-1. With unlock number
            // 2, entries 1 and 2 get a blank value and icons 0 and 1 are switched on, while
            // entries from 3 up show their value. Icons are only switched on here, never off.
            if (i != 0) {
                nameText += adata.anlockName + "\n";
                if (tempAnlockNum < i) {
                    valueText += adata.anlockValue + "\n";
                }
                else {
                    valueText += "\n";
                    anlockIcon.GetChild(i - 1).gameObject.SetActive(true);
                }
            }
            i++;
        }

        name.text = nameText;
        value.text = valueText; 
    }
    public void OnSubmit(){
        // Input that is not numeric counts as zero. Zero does nothing.
        int.TryParse(myInput.value, out saving);
        if (saving == 0) {
            return;
        }
        // The input is reset to "0" before the check, whatever its result.
        myInput.value = "0";
        // The bool from useConfirmCoin picks the ok or ng confirmation view.
        ShowConfirm(SingletonMonoBehaviourFast<GameManager>.Instance.useConfirmCoin(saving, false));
    }
    public void ShowAnLock()
    {
        anlock.SetActive(true);
        confirm.SetActive(false);
        result.SetActive(false);
        anlockView.ResetPosition();
    }
    public void ShowConfirm(bool flag)
    {
        anlock.SetActive(false);
        confirm.SetActive(true);
        if (flag) {
            ok.SetActive(true);
            ng.SetActive(false);
            conf.text = string.Format("{0}コイン貯金します。\n※ 注意 ※\n貯金したコインは戻ってきません\nそれでも貯金しますか？", saving);
        }
        else {
            ok.SetActive(false);
            ng.SetActive(true);
            conf.text =string.Format("コインが足りません！\nもう一度確認して入力してください。");
        }
    }
    public void ShowResult() {
        confirm.SetActive(false);
        result.SetActive(true);
        resultView.ResetPosition();
        Debug.Log("ShowResult0");
        // SavingCoin banks the amount and returns the names of the items it unlocked; an empty
        // array selects the message without an unlock list.
        string[] anLockName = SingletonMonoBehaviourFast<GameManager>.Instance.SavingCoin(saving);
        Debug.Log("ShowResult1");
        int num = SingletonMonoBehaviourFast<GameManager>.Instance.getSavingCoin();
        Debug.Log("ShowResult2");
        if (anLockName.Length > 0) {
            Debug.Log("ShowResult3");
            string log = null;
            // Each unlocked name is bracketed on its own line.
            foreach (string text in anLockName) {
                log += "【" + text + "】\n";
            }
            resultLabel.text = string.Format("{0}コイン貯金しました！\n貯金総額{1}コイン\n{2}がアンロックされました！\n次のアンロックで\n{3}\nをプレゼント！\n残り{4}コイン"                                             
                 , saving, num
                 , log
                 , SingletonMonoBehaviourFast<GameManager>.Instance.getNextLockItemName()
                 , SingletonMonoBehaviourFast<GameManager>.Instance.getNextLockItemDiffValue()
             );
            // The unlock number has changed, so the item list is rebuilt.
            confirmAnLock();
        }
        else {
            Debug.Log("ShowResult4");
            resultLabel.text = string.Format("{0}コイン貯金しました！\n貯金総額{1}コイン\n次のアンロックで\n{2}\nをプレゼント！\n残り{3}コイン"
                 , saving, num
                 , SingletonMonoBehaviourFast<GameManager>.Instance.getNextLockItemName()
                 , SingletonMonoBehaviourFast<GameManager>.Instance.getNextLockItemDiffValue()
            );
        }
    }
}
