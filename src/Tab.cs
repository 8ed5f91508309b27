/*
 * Handles the bottom tabs. Tapping a tab gives it the selected sprite, restores the previously
 * selected tab and opens that screen. Tapping the selected tab again deselects it and returns
 * home. Taps are ignored while the sell screen is open.
 */
using UnityEngine;

public class Tab : MonoBehaviour {
    [SerializeField]
    private UISprite tempTabSp;
    [SerializeField]
    private string[] tabName;
    [SerializeField]
    private UISprite book;
    [SerializeField]
    private int tempTabNum = -1;
    public void JudgeEndBookTabChange()
    {
        TabChange(book);
    }
    public void TabChange(UISprite tab)
    {
        if (GameManager.Instance.home.checkSellActive())
            return;
        int num = int.Parse(tab.name);
        // tabName[0] is the selected look, and tabName[n] is the normal look for tab n.
        tab.spriteName =  tabName[0];
        if (tempTabSp)
        {
            tempTabSp.spriteName =  tabName[tempTabNum];
            tempTabSp.MakePixelPerfect();
        }            
        // A second tap on the same tab resets the selection and goes home.
        if (tempTabNum == num)
        {
            tempTabSp = null;
            tempTabNum = -1;
            GameManager.Instance.OnHomeTab();
        }
        else
        {
            tempTabSp = tab;
            tempTabNum = num;
            switch (num)
            {
                case 1:
                    GameManager.Instance.OnShopTab();
                    break;
                case 2:
                    GameManager.Instance.OnBookTab();
                    break;
                case 3:
                    GameManager.Instance.OnSettingTab();
                    break;
            }
        }
        tab.MakePixelPerfect();
    }
}
