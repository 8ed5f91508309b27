/*
 * Drives a full game scene through the Game helper: each test seeds preferences with Save, replays
 * taps, clicks, swipes and waits through Do, then reads labels, numbers, sprites, log output or
 * GameManager.Instance fields. Planting tests seed UnityEngine.Random so outcomes repeat. Restart
 * is used to check what persists across a reload. Each Game is disposed by its using declaration.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The game's rules that the jobs rest on, through the scene and its public calls.</summary>
public class RuleTests
{
    static GameManager Manager { get { return GameManager.Instance; } }

    /// <summary>
    /// Seeds Random, plants the two items in soil 1, reads the rank stored for plot 0, then deletes
    /// the plot so the same game can replay the next seed.
    /// </summary>
    static int PlantRank(Game game, int item1, int item2, int seed)
    {
        UnityEngine.Random.InitState(seed);
        game.Do("tap Soil1", "click Item1_" + item1, "click Item2_" + item2, "click SetItemOk");
        int rank = game.Pref("PrefsMushroomRare0");
        game.Do("click DeleteButton1", "click Yes");
        return rank;
    }

    [Fact]
    public void RankOddsFollowTheItemSum()
    {
        using var game = new Game(Save("PrefsAnLock", 4, "PrefsCoin", 1000000));
        var seeds = Enumerable.Range(1, 30).ToList();
        Assert.All(seeds.Take(5), s => Assert.Equal(0, PlantRank(game, 1, 1, s)));
        // Over 30 seeds, items 4 and 4 must give at most five rank-0 results, at least one rank 1,
        // and between 3 and 20 rank 2.
        var sum6 = seeds.Select(s => PlantRank(game, 4, 4, s)).ToList();
        Assert.InRange(sum6.Count(r => r == 0), 0, 5);
        Assert.Contains(1, sum6);
        Assert.InRange(sum6.Count(r => r == 2), 3, 20);
        // Items 2 and 1 never reach rank 2 and give rank 1 between 1 and 15 times.
        var sum1 = seeds.Select(s => PlantRank(game, 2, 1, s)).ToList();
        Assert.DoesNotContain(2, sum1);
        Assert.InRange(sum1.Count(r => r == 1), 1, 15);
    }

    [Fact]
    public void UnlocksHappenAtTheirThresholdsAndARestartKeepsThemWithoutNewItems()
    {
        using var game = new Game(Save("PrefsCoin", 100000));
        // 499 coins unlock nothing and leave 1 to the next threshold, which the next single coin
        // reaches.
        Assert.Empty(Manager.SavingCoin(499));
        Assert.Equal("1", Manager.getNextLockItemDiffValue());
        Assert.Equal(new[] { "タイムアップ1個" }, Manager.SavingCoin(1));
        Assert.Equal("アップスター1個", Manager.getNextLockItemName());
        // One large saving can pass several thresholds and returns every unlocked name in order.
        Assert.Equal(new[] { "アップスター1個", "土2", "肥料・キノコ菌4", "Dr.ヒール1個", "土3", "Box容量+15" }, Manager.SavingCoin(9500));
        Assert.Equal(30, Manager.okMax);
        // After a reload, seven unlocks, the limit of 30 and soil 3 remain, while item 0 stays at
        // 1, so rewards are not granted again.
        game.Restart();
        Assert.Equal(7, Manager.getAnLockNumber());
        Assert.Equal(30, game.Number("OkMax"));
        Assert.True(game.Active("Soil3"));
        Assert.Equal(1, Manager.getItemCount(0));
        Manager.SavingCoin(60000);
        // Past the last unlock, the next name is empty, the remaining value shows ∞ and further
        // savings unlock nothing.
        Assert.Equal(string.Empty, Manager.getNextLockItemName());
        Assert.Equal("∞", Manager.getNextLockItemDiffValue());
        Assert.Empty(Manager.SavingCoin(1000));
    }

    [Fact]
    public void UnlockingOneOfEachItemShowsTheNewCountsOnTheBadges()
    {
        using var game = new Game(Save("PrefsAnLock", 9, "PrefsSaving", 29000, "PrefsCoin", 1000, "PrefsConsumeItem2", 1, "PrefsConsumeItem4", 1));
        Assert.Equal(new[] { "全アイテム1個ずつ" }, Manager.SavingCoin(1000));
        // Badges seeded with counts of 1 show 2 after the all-items unlock.
        Assert.Equal(2, game.Number("Badge2/Count"));
        Assert.Equal(2, game.Number("Badge4/Count"));
    }

    [Fact]
    public void AFullBoxStopsHarvestsAndANearlyFullOneWaitsForTheFlyingMushrooms()
    {
        using var game = new Game(Save("PrefsMushroomState0", 2, "PrefsReleaseCharaCount0", 1, "PrefsReleaseCharaCount1", 1,
            "PrefsReleaseCharaCount3", 1, "PrefsOkBoxList", string.Join("|", Enumerable.Repeat(0, 15))));
        // With 15 entries in the OK box, the harvest is refused with the message and the mushroom
        // stays.
        game.Do("tap Mushroom1");
        Assert.Equal("片方または両方のBoxが\nいっぱいのため収穫ができません！", game.Text("TextLabel"));
        Assert.True(game.Active("Mushroom1"));
        // 13 of 15 is not full until 2 reserved mushrooms would make 15; a full NG box counts as
        // full on its own.
        Manager.okBoxCount = 13;
        Assert.False(Manager.confirmBoxFullDiff());
        Manager.reserve = 2;
        Assert.True(Manager.confirmBoxFullDiff());
        Manager.reserve = 0;
        Manager.ngBoxCount = 15;
        Assert.True(Manager.confirmBoxFullDiff());
        Assert.True(Manager.confirmBoxFull());
    }

    static Game Fever()
    {
        var game = new Game(Save("PrefsCoin", 0, "PrefsPoint", 0, "PrefsFeverCount", 1, "PrefsMushroomState0", 2,
            "PrefsReleaseCharaCount0", 1, "PrefsReleaseCharaCount1", 1, "PrefsReleaseCharaCount3", 1));
        // Harvesting the seeded mushroom and waiting 2 s leads into the fever round used by the
        // next two tests.
        game.Do("tap Mushroom1", "wait 2");
        return game;
    }

    [Fact]
    public void SwipingThroughEveryFeverCharacterEndsTheRoundEarly()
    {
        using var game = Fever();
        // Thirty left swipes pass every character, so after only 1.5 s FeverNext is up with its
        // first digit cleared.
        game.Do(Repeat(30, "swipe Fever -100"));
        game.Do("wait 1.5");
        Assert.True(game.Active("FeverNext"));
        Assert.Equal("clear", game.Sprite("FeverNext0"));
    }

    [Fact]
    public void AFinishedFeverDoesNotComeBackAfterARestart()
    {
        using var game = Fever();
        game.Do("swipe Fever -100", "wait 33", "click FeverNext", "click ResultClose");
        game.Restart();
        Assert.False(game.Active("Fever"));
        Assert.Equal(10, game.Number("FeverCount"));
    }

    [Fact]
    public void EatingAWholeFullNgBoxAddsItsBonusAndAPartOfItDoesNot()
    {
        // Fifteen entries of kind 2 fill the NG box.
        var ng = string.Join("|", Enumerable.Repeat(2, 15));
        using var part = new Game(Save("PrefsPoint", 0, "PrefsNgBoxList", ng));
        // Eating two of them offers 60 KP with only a note about the full-box bonus.
        part.Do("click BoxButton2", "click SellChara0", "click SellChara1", "click SellEat");
        Assert.Contains("60KP獲得できます\n※BoxMax時に全て食べさせると15%UP", part.Text("YesNoLabel"));
        using var all = new Game(Save("PrefsPoint", 0, "PrefsNgBoxList", ng));
        // Asking twice still shows the bonus once: 450 KP plus 15 percent, truncated to 67, gives
        // 517.
        all.Do("click BoxButton2", "click AllSelect", "click SellEat", "click No", "click SellEat");
        Assert.Contains("517KP獲得できます\n※BoxMaxボーナス +67KP", all.Text("YesNoLabel"));
        all.Do("click Yes", "wait 3");
        Assert.Equal(517, all.Number("KP"));
        Assert.Equal(0, all.Number("NgCount"));
    }

    [Fact]
    public void TheSellBonusIsCountedOnceHoweverOftenTheQuestionIsAsked()
    {
        using var ok = new Game(Save("PrefsCoin", 0, "PrefsOkBoxList", string.Join("|", Enumerable.Repeat(0, 15))));
        // Fifteen entries sell for 1500 plus a 15 percent bonus of 225, giving 1725, even when the
        // question is asked twice.
        ok.Do("click BoxButton1", "click AllSelect", "click SellOk", "click No", "click SellOk");
        Assert.Contains("売価 1725コイン\n※BoxMaxボーナス +225コイン", ok.Text("YesNoLabel"));
        ok.Do("click Yes");
        Assert.Equal(1725, ok.Number("Coin"));
    }

    [Fact]
    public void AJudgedKindGoesIntoTheBoxOfItsTruthAndOnlyTheRightSwipeCounts()
    {
        using var game = new Game(Save("PrefsMushroomState0", 2, "PrefsMushroomRare0", 1));
        game.Do("tap Mushroom1", "wait 3");
        // Reads the kind from the face sprite and swipes +100 for poison and -100 otherwise, which
        // is the correct answer either way.
        bool poison = game.Obj("JudgeCharaFace").GetComponent<SpriteRenderer>().sprite.name == "chara02_face";
        game.Do("swipe Judge " + (poison ? "100" : "-100"), "wait 4", "click DetailClose", "click Tabs/2");
        Assert.Equal(poison ? 1 : 0, game.Number("NgCount"));
        Assert.Equal(poison ? 0 : 1, game.Number("OkCount"));
        // The judged kind is then marked confirmed: chara 2 for poison, 5 otherwise.
        Assert.True(Manager.anlockConfirmChara(poison ? 2 : 5));
    }

    [Theory]
    [InlineData(0, "わからないのね")]
    [InlineData(15, "っぽい気がするのね")]
    [InlineData(30, "よく見て決めるのね！")]
    public void NavisJudgeHintsGrowWithItsLastMeal(int eaten, string hint)
    {
        using var game = new Game(Save("PrefsMushroomState0", 2, "PrefsNaviEatCount", eaten));
        game.Do("tap Mushroom1", "wait 4.5");
        Assert.Contains(hint, game.Text("NaviWords"));
    }

    [Fact]
    public void TimeAwayRecoversSprinklersByTheHourAndKeepsTheRest()
    {
        // 1500 s away with 1000 s left recovers one mark, and the next hour has already run 500 s,
        // leaving about 3100.
        using var part = new Game(Save("PrefsSprinklerCount", 1, "PrefsShowerRTime", 1000, "PrefsTimeStamp", In(-1500)));
        part.Do("wait 1");
        Assert.True(part.Active("Mark1"));
        Assert.False(part.Active("Mark2"));
        Assert.InRange(part.Timer("SprinklerTimer"), 3090, 3100);

        // 9000 s away from zero marks recovers both, and the timer stops at 0.
        using var all = new Game(Save("PrefsSprinklerCount", 0, "PrefsShowerRTime", 1000, "PrefsTimeStamp", In(-9000)));
        all.Do("wait 2");
        Assert.True(all.Active("Mark2"));
        Assert.Equal(0, all.Timer("SprinklerTimer"));
    }

    [Fact]
    public void ADeletedPlotSetsNoHarvestNotification()
    {
        using var game = new Game(Save("PrefsAnLock", 3, "PrefsMushroomState0", 1, "PrefsGrowthTime0", In(600),
            "PrefsMushroomState1", 1, "PrefsGrowthTime1", In(1200)));
        // Deleting the second plot, the one due in 1200 s, leaves only the 600 s notification in
        // the output.
        game.Do("click DeleteButton2", "click Yes", "pause");
        var seconds = int.Parse(Regex.Match(game.Output, "収穫できます！\" in (\\d+)s").Groups[1].Value);
        Assert.InRange(seconds, 580, 600);
    }

    [Fact]
    public void DetoxTimeRunsOnWhileAwayAndEndsThePoisonOnReturn()
    {
        // 600 s away from 3600 s of detox leaves about 3000 and the poison flag still set.
        using var still = new Game(Save("PrefsNaviDetoxTime", 3600, "PrefsTimeStamp", In(-600)));
        Assert.True(Manager.naviPoisonFlag);
        Assert.InRange(Manager.detoxTime, 2990, 3000);
        // 900 s away exceeds the 600 s of detox, so the poison ends and Navi shows its plain
        // sprite.
        using var over = new Game(Save("PrefsNaviDetoxTime", 600, "PrefsTimeStamp", In(-900)));
        Assert.False(Manager.naviPoisonFlag);
        Assert.Equal("navi", over.Obj("Navi").GetComponent<SpriteRenderer>().sprite.name);
    }
}
