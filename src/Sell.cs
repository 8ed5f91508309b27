/*
 * Lets the player tick items in one of two boxes and cash them in. okFlag picks the box: the ok
 * box sells for coins, and the ng box is fed to the navi for KP and starts its poison state.
 * OnEnable binds the box list and RealLocation shows one slot per entry, 15 to a page. BuySelect
 * toggles slots and keeps a running total, and the confirm methods add any bonus and open a dialog
 * that calls OnBuy or OnEat. Those methods pay out, remove the sold entries, redraw the slots and
 * save the list, and OnDisable clears the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class Sell : MonoBehaviour
{
    [SerializeField]
    private int pageNum;
    /// <summary>
    /// Read on each enable: true binds the ok box with coin prices, false the ng box with KP
    /// prices.
    /// </summary>
    public bool okFlag;
    /// <summary>
    /// True while a page-scroll tween runs; selecting, select-all and payout return early while it
    /// is set.
    /// </summary>
    public bool animeFlag;

    /// <summary>
    /// Indexed by item kind, which is the value stored in boxList, not by slot number.
    /// </summary>
    [SerializeField]
    private int[] mCoinPrice;
    [SerializeField]
    private int[] mKPrice;
    //全て売却のお金
    [SerializeField]
    private GameObject coinObj;
    [SerializeField]
    private GameObject kpObj;
    [SerializeField]
    private int tCoin;
    [SerializeField]
    private int tKp;
    //BoxMaxボーナス
    [SerializeField]
    private int bonus;
    [SerializeField]
    private NumberRight coin;
    [SerializeField]
    private NumberRight kp;
    //横スクロールさせるチャラ達
    [SerializeField]
    private Transform buyCharas;
    [SerializeField]
    private List<int> boxList;
    [SerializeField]
    private List<int> sellList = new List<int>();
    [SerializeField]
    private GameObject[] checks;
    [SerializeField]
    private GameObject PageL;
    [SerializeField]
    private GameObject PageR;
    [SerializeField]
    private GameObject okBtn;
    [SerializeField]
    private GameObject ngBtn;

    void OnEnable()
    {
        if (okFlag)
        {
            okBtn.SetActive(true);
            ngBtn.SetActive(false);
            coinObj.SetActive(true);
            kpObj.SetActive(false);
            boxList = GameManager.Instance.okBoxList;
        }
        else
        {
            okBtn.SetActive(false);
            ngBtn.SetActive(true);
            coinObj.SetActive(false);
            kpObj.SetActive(true);       
            boxList = GameManager.Instance.ngBoxList;
        }
        // The strip is reset to page 1 after the slots are drawn.
        RealLocation();
        buyCharas.localPositionX(0);
    }
    void OnDisable()
    {
        Debug.Log("Disable");
        sellList.Clear();
        pageNum = 0;
        // Only the total for the current mode is cleared, since the other one is not changed while
        // this mode is bound.
        if (okFlag)
        {
            tCoin = 0;
            coin.setNumber(0);
        }
        else
        {
            tKp = 0;
            kp.setNumber(0);
        }
        PageL.SetActive(false);
        PageR.SetActive(false);
    }
    void RealLocation()
    {
        AllNotActive();
        var max = boxList.Count;
        if (max != 0)
        {
            for (int i = 0; i < max; i++)
            {
                // Uses GetChild(i) for each entry, so buyCharas needs at least as many children as
                // boxList has entries.
                var obj = buyCharas.GetChild(i).gameObject;
                obj.SetActive(true);
                var btn = obj.GetComponentInChildren<UIButton>();
                // The sprite name comes from the item kind, e.g. kind 3 gives "chara03".
                btn.normalSprite = "chara0" + boxList[i];
            }
            //２ページ目あり
            if (max > 15 && pageNum == 0)
            {
                PageR.SetActive(true);
            }
        }
        //１ページに収まったら１ページ目に戻す
        if (max <= 15 && pageNum == 1)
        {
            pageNum = 0;
            PageL.SetActive(false);
            buyCharas.localPositionX(0);
        }
    }
    public void NextPage()
    {
        animeFlag = true;
        pageNum = 1;
        PageR.SetActive(false);
        // Scrolls the strip 700 units left over one second; OnFinish then shows the arrow back and
        // clears animeFlag.
        buyCharas.DOLocalMoveX(-700, 1).OnComplete(OnFinish);
    }
    public void PrePage()
    {
        animeFlag = true;
        pageNum = 0;
        PageL.SetActive(false);
        buyCharas.DOLocalMoveX(0, 1).OnComplete(OnFinish);
    }
    void OnFinish()
    {
        if (pageNum == 0)
        {
            PageR.SetActive(true);
        }
        else
        {
            PageL.SetActive(true);
        }
        animeFlag = false;
    }
    public void BuySelect(GameObject check)
    {
        if (animeFlag) return;
        // The check object's name must be its slot index, e.g. "4" reads boxList[4], and that kind
        // picks the price.
        int num = int.Parse(check.name);
        int kind = boxList[num];
        if (okFlag)
        {
            // A second tap subtracts the same price and unticks the slot, so the total always
            // equals the prices of the ticked slots.
            if (sellList.Contains(num))
            {
                tCoin -= mCoinPrice[kind];
                check.SetActive(false);
                sellList.Remove(num);
            }
            else
            {
                tCoin += mCoinPrice[kind];
                check.SetActive(true);
                sellList.Add(num);
            }
            coin.setNumber(tCoin);
        }
        else
        {
            if (sellList.Contains(num))
            {
                tKp -= mKPrice[kind];
                check.SetActive(false);
                sellList.Remove(num);
            }
            else
            {
                tKp += mKPrice[kind];
                check.SetActive(true);
                sellList.Add(num);
            }
            kp.setNumber(tKp);
        }
    }
    public void AllSelect()
    {
        if (animeFlag) return;
        for (int i = 0; i < boxList.Count; i++)
        {
            // Only unticked slots are toggled, so slots that are already ticked stay ticked.
            if (!checks[i].activeSelf)
                BuySelect(checks[i]);
        }
    }
    void AllNotActive()
    {
        int i = 0;
        foreach (Transform child in buyCharas)
        {
            // Stops at the first inactive child because RealLocation turns slots on from index 0
            // upward, so the active slots form a prefix.
            if (!child.gameObject.activeSelf)
                return;
            checks[i].SetActive(false);
            child.gameObject.SetActive(false);
            i++;
        }
    }
    public void OnEatComfirm()
    {
        if (sellList.Count == 0)
            return;
        // No eating while the navi is already poisoned.
        if(GameManager.Instance.naviPoisonFlag)
        {
            GameManager.Instance.dManager.ShowEatPoisonFailedDialog();
            return;
        }
        string msg = null;
        bonus = 0;
        // The bonus applies when the number ticked equals ngMax, and it uses integer division,
        // e.g. tKp 200 with ngMax 20 gives 40, so the dialog offers 240.
        if (sellList.Count == GameManager.Instance.ngMax)
        {
            bonus = tKp * GameManager.Instance.ngMax / 100;
            msg = String.Format("選択した毒キノコをナビに食べさせますか？\n{0}KP獲得できます\n※BoxMaxボーナス +{1}KP\n※一定時間ナビが毒状態になります。", tKp + bonus, bonus);
        }
        else
        {
            msg = String.Format("選択した毒キノコをナビに食べさせますか？\n{0}KP獲得できます\n※BoxMax時に全て食べさせると{1}%UP\n※一定時間ナビが毒状態になります。", tKp, GameManager.Instance.ngMax);
        }
        // The bonus stays in the field so OnEat pays the same amount the dialog showed.
        GameManager.Instance.dManager.ShowEatComfirmDialog(OnEat, msg);
    }
    public void OnEat()
    {
        if (animeFlag) return;
        GameManager.Instance.addPoint(tKp + bonus);
        // The count is taken before Clear because it sets the poison state afterwards.
        var size = sellList.Count;
        foreach (var i in sellList)
        {
            boxList[i] = -1;
        }
        boxList.RemoveAll(n => n == -1);
        sellList.Clear();
        tKp = 0;
        kp.setNumber(0);
        AllNotActive();
        RealLocation();
        // The remaining box is saved, and the key is deleted when the box is empty.
        if (boxList.Count == 0)
            PlayerPrefs.DeleteKey("PrefsNgBoxList");
        else
            PlayerPrefsX.SetIntArray("PrefsNgBoxList", boxList.ToArray());

        PlayerPrefs.Save();
        GameManager.Instance.naviPoisonStart(size);
    }
    public void OnBuyComfirm()
    {
        if (sellList.Count == 0)
            return;
        string msg = null;
        bonus = 0;
        if (sellList.Count == GameManager.Instance.okMax)
        {
            // Same bonus rule as eating, using okMax and coins.
            bonus = tCoin * GameManager.Instance.okMax / 100;
            msg = String.Format("選択したキノコを売却しますか？\n売価 {0}コイン\n※BoxMaxボーナス +{1}コイン", tCoin + bonus, bonus);
        }
        else
        {
            msg = String.Format("選択したキノコを売却しますか？\n売価 {0}コイン\n※BoxMax時に全て売却で{1}%UP", tCoin, GameManager.Instance.okMax);
        }
        GameManager.Instance.dManager.ShowSellComfirmDialog(OnBuy, msg);
    }
    public void OnBuy()
    {
        if (animeFlag) return;
        GameManager.Instance.addCoin(tCoin + bonus);
        foreach (var i in sellList)
        {
            boxList[i] = -1;
        }
        boxList.RemoveAll(n => n == -1);
        sellList.Clear();
        tCoin = 0;
        coin.setNumber(0);
        AllNotActive();
        RealLocation();
        // Saves under the key that matches the bound box.
        if (boxList.Count == 0)
        {
            if (okFlag)
                PlayerPrefs.DeleteKey("PrefsOkBoxList");
            else
                PlayerPrefs.DeleteKey("PrefsNgBoxList");
        }
        else
        {
            if (okFlag)
                PlayerPrefsX.SetIntArray("PrefsOkBoxList", boxList.ToArray());
            else
                PlayerPrefsX.SetIntArray("PrefsNgBoxList", boxList.ToArray());
        }
        PlayerPrefs.Save();
    }
}
