/*
 * Runs one plot in a mushroom-growing game, moving it through three states (0 empty, 1 growing, 2
 * ready to harvest). The state, item types, rank and harvest deadline are mirrored in PlayerPrefs
 * under keys ending in soilID. Awake restores the saved values and Start resumes the plot through
 * RecalculateTimeAndStart. Planting through SetItem or SameOneSetItem charges coins, draws a rank
 * from the item total and sets a random deadline; a once-per-second CountDown then drives the
 * growth visuals until OnComplete. OnPull, OnPullEnd and OnDelete return the plot to empty through
 * ResetMushroom, and the item methods move the deadline or raise the rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Soil : MonoBehaviour
{
    [SerializeField]
    bool initFlag;

    [SerializeField]
    public int mushroomNumber;

    [SerializeField]
    public int pageNumber;

    [SerializeField] int soilID;

    [SerializeField] int state;

    [SerializeField] int rare;

    [SerializeField] MushRoom mushroom;

    /// <summary>
    /// Harvest deadline in DateTime.ToString form, the same text stored under PrefsGrowthTime; null
    /// after completion or reset.
    /// </summary>
    [SerializeField] string growthTimeSt;
    [SerializeField] DateTime growthTimeDt;
    [SerializeField] int item1Type;
    [SerializeField] int item2Type;

    /// <summary>
    /// Seconds left, decremented once per tick; maxRemainTime is the rank's upper bound and the
    /// divisor of growPercent.
    /// </summary>
    [SerializeField] int remainTime;
    [SerializeField] int maxRemainTime;
    [SerializeField] int growStage;

    [SerializeField] float growPercent;

    [SerializeField] UISprite item1;
    [SerializeField] UISprite item2;
    [SerializeField] GameObject status;
    [SerializeField] TimerNumber tNum;

    void Awake()
    {    
        //保存しているものがあれば取得
        state = PlayerPrefs.GetInt("PrefsMushroomState" + soilID, 0);
        item1Type = PlayerPrefs.GetInt("PrefsGrowthItem1Type_ID" + soilID, 0);
        item2Type = PlayerPrefs.GetInt("PrefsGrowthItem2Type_ID" + soilID, 0);

        // An empty plot needs no rank or icons, but the item types are still loaded so
        // SameOneSetItem can repeat the last planting.
        if (state == 0)
        {
            return;
        }

        rare = PlayerPrefs.GetInt("PrefsMushroomRare" + soilID, 0);
        // rare comes from GetRank or OnRankUP, which keep it within 0 to 2, the index range used
        // here.
        maxRemainTime = GameManager.Instance.growthTimeMax[rare];

        item1.spriteName = "icon_set1_" + item1Type;
        item2.spriteName = "icon_set2_" + item2Type;
    }

    void Start()
    {
        initFlag = true;
        RecalculateTimeAndStart();
        status.transform.parent.position = mushroom.transform.position;
    }


    public void RecalculateTimeAndStart()
    {
        if (!initFlag)
        {
            return;
        }

        if (state == 0)
        {
            return;
        }
        else if (state == 1)
        {
            growthTimeSt = PlayerPrefs.GetString("PrefsGrowthTime" + soilID);
            // Example: with maxRemainTime 600 and 240 seconds left, growPercent is (600-240)/600 =
            // 0.6, so the partly grown form is set; below 0.5 the plain OnSet is used.
            remainTime = ConvertRemainTime();

            growPercent = (float)(maxRemainTime - remainTime) / maxRemainTime;

            if (growPercent >= 0.5f)
            {
                mushroom.OnSet(growPercent);
            }
            else
            {
                mushroom.OnSet();
            }
            // Prevents stacking a second repeating CountDown, which would subtract two seconds per
            // real second.
            if(!IsInvoking("CountDown"))
            {
                InvokeRepeating("CountDown", 0f, 1f);
            }
        }
        else
        {
            // A plot saved as complete runs OnComplete again; its deadline key was already
            // deleted, so no sound or particle plays.
            Debug.Log("comp");
            mushroom.OnSet();
            OnComplete();
        }
    }


    public void OnPull()
    {
        // Judges the harvest type chosen in OnComplete before the plot is cleared.
        GameManager.Instance.OnJudge(mushroomNumber);
        ResetMushroom();
    }

    //Endうけたあと
    public void OnPullEnd()
    {
        GameManager.Instance.addRelaseCharaCount(mushroomNumber, false);
        ResetMushroom();
    }


    public void OnSoil()
    {
        //モード分け
        Debug.Log("OnSoil : " + soilID);
        switch (state)
        {
            case 0:
                //何もない場合 アイテム入れる？ダイアログだす
                GameManager.Instance.dManager.ShowSetItemDialog(SetItem);
                break;
            case 1:
                //栽培中の場合はステータス表示のみ
                ShowState();
                break;
            case 2:
                break;

        }

    }
	
	//前回と同じアイテムでセット
	public void SameOneSetItem(){
		if(!this.gameObject.activeInHierarchy)
			return;

        if (state != 0 )
			return;

		int cost1 = GameManager.Instance.itemType1Value[item1Type];
		int cost2 = GameManager.Instance.itemType2Value[item2Type];
        // Costs are passed as a negative amount; on success this repeats SetItem's steps with the
        // stored item types, so the item keys are not rewritten.
        if (GameManager.Instance.useConfirmCoin(-(cost1 + cost2), true))
        {
            Debug.Log("SameOneSetItem SUCCESS : " + soilID);
            state = 1;

            item1.spriteName = "icon_set1_" + item1Type;
            item2.spriteName = "icon_set2_" + item2Type;

            PlayerPrefs.SetInt("PrefsMushroomState" + soilID, 1);

            //レアリティを決める
            rare = GetRank(item1Type + item2Type);
            growthTimeSt = setGrowthTime(soilID, rare);
            PlayerPrefs.SetInt("PrefsMushroomRare" + soilID, rare);

            InvokeRepeating("CountDown", 0f, 1f);
            ShowState();
            mushroom.OnSet();
            Debug.Log("Growth MushRoom Rank : " + rare);
        }
        else
        {
            Debug.Log("SameOneSetItem FAILED : " + soilID);
            // Falls back to planting type 0 for both items, which charges those costs instead or
            // shows the failure dialog.
            SetItem(0, 0);
        }
    }

    //ダイアログのOkで呼ばれるメソッド
    void SetItem(int type1, int type2)
    {
        Debug.Log("SetItem Type1 : " + type1);
        Debug.Log("SetItem Type2 : " + type2);

        //枯渇したら呼び出さない
        int cost1 = GameManager.Instance.itemType1Value[type1];
        int cost2 = GameManager.Instance.itemType2Value[type2];
        if (GameManager.Instance.useConfirmCoin(-(cost1 + cost2),true))
        {
            Debug.Log("SetItem SUCCESS");
            state = 1;

            item1Type = type1;
            item2Type = type2;

            item1.spriteName = "icon_set1_" + item1Type;
            item2.spriteName = "icon_set2_" + item2Type;

            PlayerPrefs.SetInt("PrefsMushroomState" + soilID, 1);
            PlayerPrefs.SetInt("PrefsGrowthItem1Type_ID" + soilID, item1Type);
            PlayerPrefs.SetInt("PrefsGrowthItem2Type_ID" + soilID, item2Type);

            //レアリティを決める
            rare = GetRank(type1 + type2);
            growthTimeSt = setGrowthTime(soilID, rare);
            PlayerPrefs.SetInt("PrefsMushroomRare" + soilID, rare);

            InvokeRepeating("CountDown", 0f, 1f);
            ShowState();
            mushroom.OnSet();
            Debug.Log("Growth MushRoom Rank : " + rare);
        }
        else
        {
            Debug.Log("SetItem FAILED");
            GameManager.Instance.dManager.ShowSetItemFailedDialog();
        }
    }





    void CountDown()
    {
        if (status.activeSelf)
        {
            tNum.setNumber(Mathf.Max(remainTime, 0));
        }

        // The completion check comes before the decrement; OnComplete cancels later ticks, but the
        // rest of this tick still runs.
        if (remainTime <= 0)
        {
            OnComplete();
        }

        growPercent = (float)(maxRemainTime - remainTime) / maxRemainTime;

        //50%以下の時は何も変化なし
        if (growPercent >= 0.5f)
        {
            mushroom.SetGrowthPercent(growPercent);
        }

        remainTime--;
    }


    //収穫予定時間を算出する
    string setGrowthTime(int soilID, int rare)
    {
        maxRemainTime = GameManager.Instance.growthTimeMax[rare];
        // Integer Random.Range excludes its upper bound, so the draw is from growthTimeMin up to
        // growthTimeMax minus one second.
        remainTime = UnityEngine.Random.Range(GameManager.Instance.growthTimeMin[rare], maxRemainTime);
        // Formatting Now and parsing it back drops the fraction of a second, so the deadline falls
        // on a whole second.
        string date1 = DateTime.Now.ToString();

        DateTime dt = DateTime.Parse(date1);
        string date2 = dt.AddSeconds(remainTime).ToString();

        PlayerPrefs.SetString("PrefsGrowthTime" + soilID, date2);
        return date2;
    }

    public string getGrowthTime()
    {
        return growthTimeSt;
    }

    public int getRemainTime()
    {
        return remainTime;
    }

    int ConvertRemainTime()
    {
        growthTimeDt = DateTime.Parse(growthTimeSt);
        DateTime curTime = DateTime.Now;

        // Returning 1 instead of 0 means the first tick shows 1 and decrements it to 0, and the
        // next tick completes, so harvest comes about a second after resuming.
        if (growthTimeDt <= curTime)
        {
            //期限切れの場合は１秒後に収穫OKにする
            Debug.Log("完了1秒後収穫OK : " + soilID);
            return 1;
        }
        else
        {
            // The cast truncates, so 12.7 seconds left becomes 12.
            int timeSpan = (int)growthTimeDt.Subtract(curTime).TotalSeconds;
            Debug.Log(string.Format("残り時間{0}秒 : {1}",timeSpan,soilID));
            return timeSpan;
        }

    }


    //成長完了した場合に呼ばれるクリアメソッド
    public void OnComplete()
    {
        state = 2;
        VanishState();

        //CountDown()が呼ばれないようにする
        CancelInvoke("CountDown");
        PlayerPrefs.SetInt("PrefsMushroomState" + soilID, 2);

        growthTimeSt = null;
        // The key is deleted just below and in ResetMushroom, so the sound and particle play only
        // on the first completion, not when a completed plot is restored.
        if (PlayerPrefs.HasKey("PrefsGrowthTime" + soilID))
        {
			//SEはこの中でしか鳴らない
			if (this.gameObject.activeInHierarchy) {
				GameManager.Instance.KinokoSE();
                if (pageNumber == GameManager.Instance.pageNum)
                {
                    GameManager.Instance.effecManager.CompleteParticle(transform.position);
                }
            }
            PlayerPrefs.DeleteKey("PrefsGrowthTime" + soilID);
        }
        mushroom.OnComplete();


        // The harvest type is drawn again on every OnComplete, including the one run at load for a
        // completed plot.
        mushroomNumber = GameManager.Instance.GetRandomMushRoomType(rare);
    }

    //きのこ削除処理
    public void OnDelete()
    {
        GameManager.Instance.dManager.ShowDeleteDialog(ResetMushroom);

    }


    void ResetMushroom()
    {
        // Item types are left as they are so SameOneSetItem can reuse them.
        state = 0;
        remainTime = 0;
        //soilの表示だけ消す
        status.SetActive(false);

        //CountDown()が動くことがあったので
        CancelInvoke("CountDown");

        mushroom.OnReset();
        growthTimeSt = null;
        PlayerPrefs.SetInt("PrefsMushroomState" + soilID, 0);
        PlayerPrefs.DeleteKey("PrefsGrowthTime" + soilID);
    }


    //残り時間ステータスを表示するメソッド
    public void ShowState()
    {
        status.SetActive(true);
        tNum.setNumber(remainTime);

        // Cancelling first makes a repeated tap restart the five-second hide instead of being cut
        // short by an earlier call.
        CancelInvoke("VanishState");
        Invoke("VanishState", 5);
        //状態表示5秒後に残り時間消す
    }

    public void VanishState()
    {
        status.SetActive(false);
    }

    //合計値取得して確率をだす
    int GetRank(int sum)
    {
        // Weights are relative and need not total 100 (sum 5 totals 105); a sum outside 0 to 8
        // leaves the dictionary empty.
        Dictionary<int, int> evs = new Dictionary<int, int>();
        switch (sum)
        {
            case 0: evs.Add(0, 100); break;
            case 1: evs.Add(0, 80); evs.Add(1, 20); break;
            case 2: evs.Add(0, 60); evs.Add(1, 40); break;
            case 3: evs.Add(0, 50); evs.Add(1, 50); break;
            case 4: evs.Add(0, 45); evs.Add(1, 50); evs.Add(2, 5); break;
            case 5: evs.Add(0, 20); evs.Add(1, 75); evs.Add(2, 10); break;
            case 6: evs.Add(0, 5); evs.Add(1, 65); evs.Add(2, 30); break;
            case 7: evs.Add(1, 50); evs.Add(2, 50); break;
            case 8: evs.Add(2, 100); break;
        }

        return GetResult(evs);
    }

    int GetResult(Dictionary<int, int> events)
    {
        int sum = 0;
        foreach (KeyValuePair<int, int> ev in events)
        {
            sum += ev.Value;
        }
        // r is drawn in [0, total) and the first key whose running total exceeds it wins. Example:
        // weights 45, 50 and 5 with r = 96 pass limits 45 and 95 and stop at 100, returning rank
        // 2.
        var r = UnityEngine.Random.Range(0, sum);
        int tempLimit = 0;

        foreach (var ev in events)
        {
            tempLimit += ev.Value;
            if (r < tempLimit)
            {
                return ev.Key;
            }
        }
        Debug.Log("give up : " + tempLimit);
        // Reached for an empty dictionary: Range(0, 0) gives 0, the loop returns nothing, and
        // FirstOrDefault yields the default pair, rank 0.
        return events.FirstOrDefault(x => x.Value > 0).Key;

    }

    //収穫時間を進める
    public void OnShower(int forward)
    {
        //栽培中以外はスルー
        if (state != 1)
            return;

        // The floor of 1 leaves completion to the next tick, while the saved deadline moves back
        // by the full amount; a deadline pushed into the past resolves to one second on reload.
        remainTime = Mathf.Max(1, remainTime - forward);
        growthTimeSt = DateTime.Parse(growthTimeSt).AddSeconds(-forward).ToString();

        PlayerPrefs.SetString("PrefsGrowthTime" + soilID, growthTimeSt);
        if (pageNumber == GameManager.Instance.pageNum)
        {
            GameManager.Instance.effecManager.UseShowerItemParticle(transform.position);
        }
    }

    //ランク変更
    public bool OnRankUP(){

		// Rank 2 is the highest GetRank produces.
		if (state == 0 || rare == 2)
			return false;

        rare++;
        PlayerPrefs.SetInt("PrefsMushroomRare" + soilID, rare);

        // While growing, only the rank used at completion changes, and the deadline stays; for a
        // finished plot the harvest type is drawn again.
        if (state == 2)
        {
            mushroomNumber = GameManager.Instance.GetRandomMushRoomType(rare);
        }
        if (pageNumber == GameManager.Instance.pageNum)
        {
            GameManager.Instance.effecManager.UseRankItemParticle(transform.position);
        }
        return true;
	}

    //収穫時間短縮
    public bool OnTimeUP()
    {
        //処理を完了すべき状態にセット
        if (state != 1)
            return false;

        // Takes the same one-second path as an expired deadline, finishing on the following tick.
        remainTime = 1;
        growthTimeSt = DateTime.Now.AddSeconds(remainTime).ToString();

        PlayerPrefs.SetString("PrefsGrowthTime" + soilID, growthTimeSt);

        if (pageNumber == GameManager.Instance.pageNum)
        {
            GameManager.Instance.effecManager.UseTimeItemParticle(transform.position);
        }
        return true;
    }

    public void StartTutorialCount()
    {
        // Replaces the normal timer so the tutorial controls when the plot completes.
        CancelInvoke("CountDown");
        InvokeRepeating("TutorialCountDown", 0f, 1f);
    }

    void TutorialCountDown()
    {
        if (status.activeSelf)
        {
            tNum.setNumber(Mathf.Max(remainTime, 0));
        }

        // The tick still decrements after cancelling, so at 3 it stops and leaves 2, and the plot
        // waits for TutorialComplete.
        if (remainTime <= 3)
        {
           CancelInvoke("TutorialCountDown");
        }

        growPercent = (float)(maxRemainTime - remainTime) / maxRemainTime;

        //50%以下の時は何も変化なし
        if (growPercent >= 0.5f)
        {
            mushroom.SetGrowthPercent(growPercent);
        }

        remainTime--;
    }

    public void TutorialComplete()
    {
        CancelInvoke("TutorialCountDown");
        OnComplete();
    }

}
