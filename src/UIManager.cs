/*
 * Switches among four tab screens by toggling the children of TabUIs and MoneyFrame at the index
 * of the UITypes value. It picks background music for the tab and shows or hides the judge and
 * fever overlays. uiType holds the active tab, and HideJudgeScreen and HideFeverScreen reopen that
 * tab's screen when their overlay closes.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
    /// <summary>
    /// Enum order matters: each value is used directly as a child index under both TabUIs and
    /// MoneyFrame.
    /// </summary>
    public enum UITypes {
        Home,
        Shop,
        Book,
        Setting,
    }

    [SerializeField] UITypes uiType;
    [SerializeField] UITypes debugType;

    [SerializeField] Transform MoneyFrame;
    [SerializeField] Transform TabUIs;
    [SerializeField] Book book;
    [SerializeField] Judge judge;
    [SerializeField] Fever fever;

    // Use this for initialization
    void Start () {
        Debug.Log ("UIManager : Debug");
        // If debugType equals the serialized uiType, ChangeTab returns early and the scene's
        // active children stay as they were set.
        ChangeTab (debugType);
    }

    public void ChangeTab(UITypes type){
        // Ignores a switch to the current tab, and any switch while GameManager's notTapFlag is
        // set.
        if (uiType == type || SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag) {
            return;
        }

        TabUIs.GetChild ((int)type).gameObject.SetActive (true);	
        TabUIs.GetChild ((int)uiType).gameObject.SetActive (false);	
        MoneyFrame.GetChild ((int)type).gameObject.SetActive (true);	
        MoneyFrame.GetChild ((int)uiType).gameObject.SetActive (false);	

        if(type == UITypes.Book){
            SingletonMonoBehaviourFast <GameManager>.Instance.ChangeBGM(GameManager.PlayAudio.zukan, true);
        }else{
            SingletonMonoBehaviourFast <GameManager>.Instance.ChangeBGM(GameManager.PlayAudio.game, true);
        }

        // Updated last, so the lines above can still use the previous tab's index to disable it.
        uiType = type;
    }

    public void ShowJudgeScreen(){
        SingletonMonoBehaviourFast <GameManager>.Instance.ChangeBGM(GameManager.PlayAudio.siwake, true);
        judge.gameObject.SetActive (true);
    }

    public void ShowFeverScreen(){
        fever.gameObject.SetActive (true);
    }

    public void HideHomeScreen(){
        // Hides the current tab screen but leaves uiType unchanged, so the Hide methods can bring
        // it back.
        TabUIs.GetChild ((int)uiType).gameObject.SetActive(false);
    }

    public void HideJudgeScreen(bool success){
        // On success, the book shows the judged character's detail instead of reopening the tab.
        // Either way, the judge screen closes.
        if (success) {
            book.ShowCharacterDetail(SingletonMonoBehaviourFast<GameManager>.Instance.JudgeNumber);
        } else {
            TabUIs.GetChild ((int)uiType).gameObject.SetActive (true);
        }
        judge.gameObject.SetActive (false);
    }

    public void HideFeverScreen(){
        TabUIs.GetChild ((int)uiType).gameObject.SetActive (true);
        fever.gameObject.SetActive (false);
    }
}
