/*
 * Drives one on-screen dialog frame whose child objects are the dialog bodies, one per DialogType
 * value. Each public Show method fills labels and stores a callback, then a coroutine waits until
 * the end of the frame before sizing the frame, enabling the matching body and recording it in
 * dType. A Select method runs and clears the stored callback, then HideDialog closes the body
 * named by dType. delayFlag drops new requests while one is pending, and continueFlag keeps the
 * frame up across one close.
 */
using UnityEngine;
using System.Collections;

public class DialogManager : MonoBehaviour
{

    // =====================================================
    enum DialogType
    {
        /// <summary>
        /// Values are used as indexes into dWidth, dHeight and the children of frameTrs, so all
        /// three must follow this order: dText is 0 through dAikotoba at 12.
        /// </summary>
        dText,
        dYesNo,
        dSetItem,
        dReview,
        dHelp,
        dResult,
        dAnlock,
        dNavi,
        dPoison,
        dFeverEnd,
        dKiyaku,
        dSyouhou,
        dAikotoba,
        Null
    }

    /// <summary>
    /// Index of the body shown last; HideDialog disables only that child, so it has to be updated
    /// whenever a body is shown.
    /// </summary>
    int dType;

    // =====================================================
    public delegate void OnConfirm();
    /// <summary>
    /// OnConfirm is run by SelectComfirm, OnOk by SelectOk, and OnSetItem by SelectDecided, which
    /// passes it two values.
    /// </summary>
    public delegate void OnOk();
    public delegate void OnSetItem(int type1, int type2);

    // =====================================================
    [SerializeField]
    UISprite frame;
    [SerializeField]
    public GameObject frameObj;

    [SerializeField]
    public GameObject black;

    [SerializeField]
    Transform frameTrs;
    /// <summary>
    /// Frame width and height for each DialogType index, read by ShowDialogDelay.
    /// </summary>
    [SerializeField]
    int[] dWidth;
    [SerializeField]
    int[] dHeight;
    /// <summary>
    /// True from a guarded Show call until its coroutine has shown the body; guarded Show methods
    /// return without doing anything while it is set.
    /// </summary>
    [SerializeField]
    bool delayFlag;
    /// <summary>
    /// One-shot: when set, the next HideDialog hides only the body and leaves frameObj active, then
    /// clears the flag.
    /// </summary>
    [SerializeField]
    bool continueFlag;

    // =====================================================
    [SerializeField]
    UILabel tLabel;
    [SerializeField]
    UILabel ynLabel;
    [SerializeField]
    dSetItem dsetItem;

    // =====================================================
    [SerializeField]
    string[] helpTitle;
    [SerializeField]
    [Multiline]
    string[] helpText;
    [SerializeField]
    UILabel hTitleLabel;
    [SerializeField]
    UILabel hTextLabel;
    [SerializeField]
    UILabel resultLabel;
    [SerializeField]
    UILabel totalLabel;
    
    // =====================================================
    public OnOk onOk;
    public OnConfirm onConfirm;
    public OnSetItem onSetItem;
    public Animation dAnime;
    [SerializeField]
    UISprite cutInChara;
    
    [SerializeField]
    GameObject nextBtn;

    // =====================================================
    public void ShowBlack()
    {
        black.SetActive(true);
    }
    public void HideBlack()
    {
        black.SetActive(false);
    }

    public void SetJudgeTransition()
    {
        // The sprite name is "0" followed by the judge number, for example 3 gives "03".
        cutInChara.spriteName = "0" + SingletonMonoBehaviourFast<GameManager>.Instance.JudgeNumber;
    }

    // =====================================================
    IEnumerator ShowDialogDelay(int type)
    {
        // Sizing, enabling the body and setting dType all wait until the end of the frame;
        // delayFlag is cleared last, so another Show can follow.
        yield return new WaitForEndOfFrame();
        frame.SetDimensions(dWidth[type], dHeight[type]);
        frameTrs.GetChild(type).gameObject.SetActive(true);
        frameObj.SetActive(true);
        dType = type;
        delayFlag = false;
    }

    public void HideDialog()
    {
        Debug.Log("HideDialog");
        // Every close goes through the home screen's MissTapGuard before anything is hidden.
        MissTapGuard();
        if (!continueFlag) {
            frameObj.SetActive(false);
        }
        // Only the body recorded in dType is disabled; a body enabled without updating dType would
        // stay visible.
        frameTrs.GetChild(dType).gameObject.SetActive(false);
        continueFlag = false;
    }

    // =====================================================
    void ShowTextDialog(string text)
    {
        Debug.Log("ShowTextDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        tLabel.text = text;
        // tLabel is filled before the coroutine starts, so the text is already in place when the
        // body appears at the end of the frame.
        StartCoroutine("ShowDialogDelay", (int)DialogType.dText);
    }

    public void SelectComfirm()
    {
        Debug.Log("SelectComfirm");
        // The stored callback runs once and is dropped, then the dialog closes.
        if (onConfirm != null) {
            onConfirm();
            onConfirm = null;
        }
        HideDialog();
    }

    // =====================================================
    public void ShowTutorialEndDialog(OnConfirm callBack)
    {
        Debug.Log("ShowTutorialEndDialog");
        onConfirm = callBack;
        ShowTextDialog(string.Format("チュートリアル終了\nコイン1000枚と500KP\nプレゼントされました！"));
    }
    public void ShowShopBuySuccessDialog(OnConfirm callBack, int type)
    {
        Debug.Log("ShowShopBuySuccessDialog");
        // continueFlag keeps frameObj active after this message is closed.
        continueFlag = true;
        onConfirm = callBack;
        ShowTextDialog(string.Format("{0}を購入しました！", SingletonMonoBehaviourFast<GameManager>.Instance.shopItemName[type]));
    }
    public void ShowShopBuyFailedDialog()
    {
        Debug.Log("ShowShopBuyFailedDialog");
        continueFlag = true;
        // Clears any callback left from an earlier dialog, so confirming this message runs
        // nothing.
        onConfirm = null;
        ShowTextDialog(string.Format("KPが足りません！"));
    }
    public void ShowSetItemFailedDialog()
    {
        Debug.Log("ShowSetItemFailedDialog");
        continueFlag = true;
        onConfirm = null;
        ShowTextDialog(string.Format("コインが足りません！"));
    }
    /// <summary>
    /// tenpercent is shown as the number of coins lost.
    /// </summary>
    public void ShowJudgeMissDialog(int tenpercent)
    {
        Debug.Log("ShowJudgeMissDialog");
        ShowTextDialog(string.Format("キノコの仕分け失敗\n\n所持コイン(10%)\n{0}コインを失いました。\n\n※Tips ナビが成長すると\n適切なヒントをくれるようになるかも！？", tenpercent));
    }
    public void ShowBoxFullDialog()
    {
        Debug.Log("ShowBoxFullDialog");
        ShowTextDialog(string.Format("片方または両方のBoxが\nいっぱいのため収穫ができません！"));
    }
    public void ShowUseItemFailedDialog()
    {
        Debug.Log("ShowSetItemFailedDialog");
        // Closes the open dialog first so its body is hidden before the text body is requested.
        HideDialog();
        ShowTextDialog(string.Format("アイテムを所持していません！"));
    }
    public void ShowEatPoisonFailedDialog()
    {
        Debug.Log("ShowEatPoisonFailedDialog");
        HideDialog();
        ShowTextDialog(string.Format("すでに毒状態のため使用できません！\n※ Dr.ヒールを使うと元気になります。"));
    }

    // =====================================================
    void ShowYesNoDialog(string text)
    {
        Debug.Log("ShowYesNoDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        ynLabel.text = text;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dYesNo);
    }

    public void SelectOk()
    {
        Debug.Log("SelectOk");
        // Runs and drops onOk, then closes the dialog.
        if (onOk != null) {
            onOk();
            onOk = null;
        }
        HideDialog();
    }

    // =====================================================
    public void ShowShopBuyDialog(OnOk callBack, int type)
    {
        Debug.Log("ShowShopBuyDialog");
        onOk = callBack;
        // The item name and the KP price come from GameManager's two arrays at the same type
        // index.
        ShowYesNoDialog(string.Format("{0}を{1}KPで\n買いますか？",
                      SingletonMonoBehaviourFast<GameManager>.Instance.shopItemName[type],
                      SingletonMonoBehaviourFast<GameManager>.Instance.shopItemKP[type]
        ));
    }
    public void ShowDeleteDialog(OnOk callBack)
    {
        Debug.Log("ShowDeleteDialog");
        onOk = callBack;
        ShowYesNoDialog(string.Format("栽培中のキノコを破棄して新たに\n肥料をセットしますか？"));
    }
    /// <summary>
    /// The caller builds the question text.
    /// </summary>
    public void ShowSellComfirmDialog(OnOk callBack, string txt)
    {
        Debug.Log("ShowSellComfirmDialog");
        onOk = callBack;
        ShowYesNoDialog(txt);
    }

    public void ShowEatComfirmDialog(OnOk callBack, string txt)
    {
        Debug.Log("ShowEatComfirmDialog");
        onOk = callBack;
        ShowYesNoDialog(txt);
    }
    public void ShowShowerNotEnoughCountDialog(OnOk callBack)
    {
        Debug.Log("ShowShowerNotEnoughCountDialog");
        onOk = callBack;
        ShowYesNoDialog(string.Format("動画を見て使用回数を全回復しますか？"));
    }
    public void ShowRankUPItemDialog(OnOk callBack)
    {
        Debug.Log("ShowRankUPItemDialog");
        onOk = callBack;
        ShowYesNoDialog(string.Format("ランダムで栽培中のキノコ1つを\nランクUPします。\n ※ 栽培中のキノコにしか効果がありません。\n使用しますか？"));
    }
    public void ShowALLRankUPItemDialog(OnOk callBack)
    {
        Debug.Log("ShowALLRankUPItemDialog");
        onOk = callBack;
        ShowYesNoDialog(string.Format("栽培中の全てのキノコを\nランクUPします。\n ※ 栽培中のキノコにしか効果がありません。\n使用しますか？"));
    }
    public void ShowTimeUPItemDialog(OnOk callBack)
    {
        Debug.Log("ShowTimeUPItemDialog");
        onOk = callBack;
        ShowYesNoDialog(string.Format("ランダムで栽培中のキノコ1つを\n収穫可能にします。\n ※ 栽培中のキノコにしか効果がありません。\n使用しますか？"));
    }
    public void ShowALLTimeUPItemDialog(OnOk callBack)
    {
        Debug.Log("ShowALLTimeUPItemDialog");
        onOk = callBack;
        ShowYesNoDialog(string.Format("栽培中の全てのキノコを\n収穫可能にします。\n ※ 栽培中のキノコにしか効果がありません。\n使用しますか？"));
    }
    public void ShowDetoxItemDialog(OnOk callBack)
    {
        Debug.Log("ShowDetoxItemDialog");
        HideDialog();
        onOk = callBack;
        ShowYesNoDialog(string.Format("毒状態のナビを元気にします。\n ※ 毒状態のナビにしか効果がありません。\n使用しますか？"));
    }

    // =====================================================
    public void ShowSetItemDialog(OnSetItem callBack)
    {
        Debug.Log("ShowSetItemDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        onSetItem = callBack;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dSetItem);
    }

    public void SelectDecided(int type1, int type2)
    {
        Debug.Log("SelectDecided");
        if (onSetItem != null) {
            // Passes the two chosen values to the stored callback, which is cleared after one use.
            onSetItem(type1, type2);
            onSetItem = null;
        }
        HideDialog();
    }

    // =====================================================
    public void ShowHelpDialog(string num)
    {
        Debug.Log("ShowHelpDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        // int.Parse throws on a non-numeric string, and the result must be a valid index into both
        // helpTitle and helpText.
        int iNum = int.Parse(num);
        hTitleLabel.text = helpTitle[iNum];
        hTextLabel.text = helpText[iNum];
        StartCoroutine("ShowDialogDelay", (int)DialogType.dHelp);
    }

    // =====================================================
    public void ShowFeverEndDialog()
    {
        Debug.Log("ShowFeverEndDialog");
        // The next button is hidden now and shown again one second after the fever-end body
        // appears.
        nextBtn.SetActive(false);
        StartCoroutine("ShowFeverEndDialogDelay");
    }
    /// <summary>
    /// Shows the fever-end body with the frame sprite turned off, without resizing and without
    /// touching delayFlag, then enables the next button after one second.
    /// </summary>
    IEnumerator ShowFeverEndDialogDelay()
    {
         yield return new WaitForEndOfFrame();
         frame.enabled = false;
         frameTrs.GetChild((int)DialogType.dFeverEnd).gameObject.SetActive(true);
         frameObj.SetActive(true);
         dType = (int)DialogType.dFeverEnd;
         yield return new WaitForSeconds(1);
         nextBtn.SetActive(true);
    }
    public void ShowFeverResultDialog(int all, int ok, int ng, int combo, int penalty, int coin, int kp)
    {
        Debug.Log("ShowFeverResultDialog");
        // 正解数 正解数 間違数 最大ｺﾝﾎﾞ数 累積ﾍﾟﾅﾙﾃｨ 獲得ｺｲﾝ 獲得KP
        string result = string.Format("{0}\n{1}\n{2}\n{3}\n\n+ {4}%\n- {5}%",
                       all, ok, ng, combo, combo, penalty);
        // Coin and KP earnings go to totalLabel as two lines.
        string total = string.Format("+{0}コイン\n+{1}KP", coin, kp);

        ShowResultDialog(result, total);
    }
    void ShowResultDialog(string result, string total)
    {
        Debug.Log("ShowResultDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        resultLabel.text = result;
        totalLabel.text = total;
        // Turns the frame sprite back on and hides the fever-end body directly, because dType is
        // about to point at the result body and HideDialog would no longer reach it.
        frame.enabled = true;
        frameTrs.GetChild((int)DialogType.dFeverEnd).gameObject.SetActive(false);
        StartCoroutine("ShowDialogDelay", (int)DialogType.dResult);
    }

    // =====================================================
    public void MissTapGuard()
    {
        SingletonMonoBehaviourFast<GameManager>.Instance.home.MissTapGuard();
    }

    // =====================================================
    public void ShowAnLockDialog()
    {
        // Closes whatever dialog is open before the unlock body is requested.
        HideDialog();

        if (delayFlag) {
            return;
        }
        delayFlag = true;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dAnlock);
    }

    public void ShowNaviDialog()
    {
        // These dialogs set no labels or callbacks; each only requests its body through
        // ShowDialogDelay.
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dNavi);
    }

    public void ShowNaviPoisonDialog()
    {
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dPoison);
    }

    // ==========================================================
    public void ShowKiyakuDialog()
    {
        Debug.Log("ShowKiyakuDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dKiyaku);
    }

    public void ShowSyouhouDialog()
    {
        Debug.Log("ShowSyouhouDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dSyouhou);
    }

    public void ShowAikotobaDialog()
    {
        Debug.Log("ShowSyouhouDialog");
        if (delayFlag) {
            return;
        }
        delayFlag = true;
        StartCoroutine("ShowDialogDelay", (int)DialogType.dAikotoba);
    }
}
