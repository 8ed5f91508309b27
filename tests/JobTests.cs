/*
 * Each test builds a Game from a save of key, value pairs and drives it with text commands such as
 * tap, click, swipe, wait, input, show, pause and resume. It then reads the scene back through the
 * labels, sprites and digit displays that Game exposes, or through the saved prefs and the printed
 * output. A Game made with no pairs is a first run, while Save adds the tutorial-done keys so that
 * the game starts at the home screen. Game seeds Random with 1 before each start, so random picks
 * repeat from run to run. Player.Find, PlayerPrefs, Host and GameManager.Instance are all reached
 * statically. xUnit runs the tests of one class one after another, which this shared state relies
 * on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>One short test for each job of the game, played through the player's commands.</summary>
public class JobTests
{
    /// <summary>
    /// A mushroom counts as grown once its CircleCollider2D is on. The plot number is the 1-based
    /// one used in object names, whereas save keys use 0-based indices, so plot 1 is
    /// PrefsMushroomState0.
    /// </summary>
    static bool Grown(Game game, int plot) { return game.Obj("Mushroom" + plot).GetComponent<CircleCollider2D>().enabled; }

    /// <summary>
    /// These are the commands of a first run, from the greeting up to the judging screen. They step
    /// through the tutorial pages, plant the first plot, water it with the sprinkler and tap the
    /// grown mushroom, with waits for each step. Any change to the number of tutorial pages shifts
    /// every later step of TheTutorialRunsToItsReward.
    /// </summary>
    static readonly string[] TutorialToJudge = Repeat(15, "click TutorialNext")
        .Concat(new[] { "tap Soil1", "click SetItemOk" }).Concat(Repeat(4, "click TutorialNext"))
        .Concat(new[] { "wait 1", "tap Soil1", "wait 4", "click TutorialNext", "click TutorialNext", "click Sprinkler", "wait 4",
            "tap Mushroom1", "wait 5" }).Concat(Repeat(7, "click TutorialNext")).ToArray();

    [Fact]
    public void FirstRunStartsTheTutorialAndALaterRunRestoresTheSave()
    {
        using var first = new Game();
        // A Game with no save is a first run and opens on the tutorial's greeting.
        Assert.StartsWith("初めまして！", first.Text("TutorialLabel"));

        // Each restored key has a distinct value, so a display that reads the wrong key fails.
        // PrefsOkBoxList holds two entries joined by a bar, which gives OkCount 2.
        using var game = new Game(Save("PrefsCoin", 1234, "PrefsPoint", 56, "PrefsSaving", 700, "PrefsConsumeItem0", 2,
            "PrefsOkBoxList", "0|1", "PrefsSprinklerCount", 2, "PrefsFeverCount", 7));
        // The plot is planted before Restart, so the check after the restart shows that a fresh
        // planting survives the quit, with a timer of 250 to 600 seconds.
        game.Do("tap Soil1", "click SetItemOk");
        game.Restart();
        Assert.False(game.Active("Tutorial"));
        Assert.Equal(1234, game.Number("Coin"));
        Assert.Equal(56, game.Number("KP"));
        Assert.Equal(700, game.Number("Saving"));
        Assert.Equal(2, game.Number("Badge0/Count"));
        Assert.Equal(2, game.Number("OkCount"));
        Assert.Equal(7, game.Number("FeverCount"));
        // This counts the active children of SprinklerMarks, which should match
        // PrefsSprinklerCount.
        Assert.Equal(2, game.Obj("SprinklerMarks").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        game.Do("tap Soil1");
        Assert.True(game.Active("Status1"));
        Assert.InRange(game.Timer("TimeLeft1"), 250, 600);
    }

    [Fact]
    public void TheTutorialRunsToItsReward()
    {
        using var game = new Game();
        game.Do(TutorialToJudge);
        // A swipe of -100 is the right answer, as the separate right and wrong games below show.
        // The wait lets the result reach the detail screen.
        game.Do("swipe Judge -100", "wait 4", "click DetailClose");
        game.Do(Repeat(6, "click TutorialNext"));
        game.Do("click Tabs/2");
        game.Do(Repeat(4, "click TutorialNext"));
        game.Do("click BoxButton1", "click SellChara0", "click SellOk", "click Yes");
        game.Do(Repeat(14, "click TutorialNext"));
        Assert.Equal("チュートリアル終了\nコイン1000枚と500KP\nプレゼントされました！", game.Text("TextLabel"));
        game.Do("click TextOk");
        Assert.Contains("[GoogleAnalytics] EVENT Tutorial/End", game.Output);
        // The coin display reads 1100, which is 100 more than the prize, so the coins the
        // tutorial's own steps leave before the reward add up to 100.
        Assert.Equal(1100, game.Number("Coin"));
        Assert.Equal(500, game.Number("KP"));
        // Restarting after the end checks that the finish was saved, since the tutorial does not
        // come back.
        game.Restart();
        Assert.False(game.Active("Tutorial"));
    }

    [Fact]
    public void PlantingPaysForTheChosenItemsOrSaysCoinsAreShort()
    {
        // 150 coins cannot pay the 200 charged for the two chosen items. Item2_5 is still locked,
        // so it only logs that it takes no touches.
        using var game = new Game(Save("PrefsCoin", 150));
        game.Do("tap Soil1", "click Item1_2", "click Item2_2", "click Item2_5");
        Assert.Contains("Item2_5 does not take touches now", game.Output);
        Assert.Equal("200コイン", game.Text("SetCost"));
        game.Do("click SetItemOk");
        Assert.Equal("コインが足りません！", game.Text("TextLabel"));
        Assert.Equal(150, game.Number("Coin"));
        game.Do("click TextOk", "tap Soil1", "click Item1_2", "click SetItemOk");
        // The refused purchase left the coins at 150. The second planting costs 100, leaving 50.
        Assert.Equal(50, game.Number("Coin"));
        Assert.Equal("icon_set1_1", game.Sprite("Fertilizer1"));
        Assert.True(game.Active("Mushroom1"));
        // An inactive Frame means the planting dialog closed after paying.
        Assert.False(game.Active("Frame"));
    }

    [Fact]
    public void TappingAGrowingPlotShowsTheTimeLeftForFiveSeconds()
    {
        // In(300) saves a growth end 300 seconds from now in invariant-culture text. The range 290
        // to 300 allows for time passing between the save and the tap.
        using var game = new Game(Save("PrefsMushroomState0", 1, "PrefsGrowthTime0", In(300)));
        game.Do("tap Soil1");
        Assert.True(game.Active("Status1"));
        Assert.InRange(game.Timer("TimeLeft1"), 290, 300);
        // A wait of 5.5 seconds lands just past the five seconds that the status stays up.
        game.Do("wait 5.5");
        Assert.False(game.Active("Status1"));
    }

    [Fact]
    public void TheCountdownCompletesTheMushroomAndARestartContinuesIt()
    {
        // With 20 seconds left the plot shows its placard. The 25-second wait passes the end,
        // after which the save holds state 2 for a finished mushroom, and the restart still shows
        // it grown.
        using var game = new Game(Save("PrefsMushroomState0", 1, "PrefsGrowthTime0", In(20)));
        Assert.True(game.Active("Placard1"));
        game.Do("tap Soil1");
        Assert.InRange(game.Timer("TimeLeft1"), 15, 20);
        Assert.False(Grown(game, 1));
        game.Do("wait 25");
        Assert.True(Grown(game, 1));
        Assert.Equal(2, game.Pref("PrefsMushroomState0"));
        game.Restart();
        Assert.True(Grown(game, 1));
    }

    [Fact]
    public void AGrowingMushroomIsDeletedOnlyOnYes()
    {
        using var game = new Game(Save("PrefsMushroomState0", 1, "PrefsGrowthTime0", In(300)));
        // Deleting asks first. No keeps the mushroom, while Yes removes it and saves state 0.
        game.Do("click DeleteButton1");
        Assert.StartsWith("栽培中のキノコを破棄して", game.Text("YesNoLabel"));
        game.Do("click No");
        Assert.True(game.Active("Mushroom1"));
        game.Do("click DeleteButton1", "click Yes");
        Assert.False(game.Active("Mushroom1"));
        Assert.Equal(0, game.Pref("PrefsMushroomState0"));
    }

    [Fact]
    public void ANewKindGoesToJudgingAndAKnownKindFliesIntoItsBox()
    {
        // Only the first plot has PrefsMushroomRare0 set to 1, and kinds 0, 1 and 3 are already
        // released. Harvesting the second plot therefore adds a known kind to the OK box, while
        // the first plot gives a new kind that opens the judge.
        using var game = new Game(Save("PrefsAnLock", 3, "PrefsMushroomState0", 2, "PrefsMushroomRare0", 1,
            "PrefsMushroomState1", 2, "PrefsReleaseCharaCount0", 1, "PrefsReleaseCharaCount1", 1, "PrefsReleaseCharaCount3", 1));
        game.Do("tap Mushroom2", "wait 2");
        Assert.Equal(1, game.Number("OkCount"));
        Assert.False(game.Active("Mushroom2"));
        game.Do("tap Mushroom1", "wait 3");
        Assert.True(game.Active("Judge"));
        // The new kind is a random pick, and the test accepts either of the two faces.
        Assert.Contains(game.Obj("JudgeCharaFace").GetComponent<SpriteRenderer>().sprite.name, new[] { "chara02_face", "chara05_face" });
    }

    [Fact]
    public void SwipingRightRegistersTheKindAndWrongCostsATenthOfTheCoins()
    {
        // Each swipe direction gets its own game. In the first, -100 registers the kind and opens
        // its detail on the book tab.
        using var right = new Game(Save("PrefsMushroomState0", 2));
        right.Do("tap Mushroom1", "wait 3", "swipe Judge -100", "wait 4");
        Assert.True(right.Active("Detail"));
        Assert.Equal("tab_select", right.Sprite("Tabs/2"));
        Assert.NotEqual("???", right.Text("DetailName"));

        using var wrong = new Game(Save("PrefsMushroomState0", 2, "PrefsCoin", 1000));
        wrong.Do("tap Mushroom1", "wait 3", "swipe Judge 100", "wait 4");
        // A wrong answer costs a tenth of the coins: 1000 loses 100 and leaves 900. Nothing is
        // added to GameManager's unlocked list, and the game returns home.
        Assert.Contains("100コインを失いました", wrong.Text("TextLabel"));
        Assert.Equal(900, wrong.Number("Coin"));
        Assert.Empty(GameManager.Instance.getAnlockCharaList());
        Assert.True(wrong.Active("Home"));
    }

    [Fact]
    public void SellingTheOkBoxGivesCoinsWithABonusWhenItWasFull()
    {
        // This save fills the OK box with fifteen mushrooms of kind 0. Whatever the two SellChara3
        // clicks leave, AllSelect chooses all fifteen, for 1500 coins at 100 each.
        using var game = new Game(Save("PrefsCoin", 0, "PrefsOkBoxList", string.Join("|", Enumerable.Repeat(0, 15))));
        game.Do("click BoxButton1", "click SellChara3", "click SellChara3", "click AllSelect");
        // SellCoinTotal is read with leftToRight set, so its digit sprites are taken in child
        // order without reversing.
        Assert.Equal(1500, game.Number("SellCoinTotal", true));
        game.Do("click SellOk");
        // Since the box was full, 15% is added to the sale: 1500 times 1.15 gives 1725.
        Assert.Contains("売価 1725コイン", game.Text("YesNoLabel"));
        game.Do("click Yes", "click SellClose");
        Assert.Equal(1725, game.Number("Coin"));
        Assert.Equal(0, game.Number("OkCount"));

        // Twenty entries fill more than one sell page, so the right arrow shows. On the second
        // page only the left arrow remains.
        using var pages = new Game(Save("PrefsAnLock", 7, "PrefsOkBoxList", string.Join("|", Enumerable.Repeat(1, 20))));
        pages.Do("click BoxButton1");
        Assert.True(pages.Active("SellPageR"));
        pages.Do("click SellPageR", "wait 1");
        Assert.True(pages.Active("SellPageL"));
        Assert.False(pages.Active("SellPageR"));
    }

    [Fact]
    public void FeedingTheNgBoxGivesKpAndPoisonsNaviUntilTheDetoxEnds()
    {
        // The NG box holds kinds 2, 4 and 7. Eating the first two gives 130 KP and poisons Navi.
        using var game = new Game(Save("PrefsPoint", 0, "PrefsNgBoxList", "2|4|7"));
        game.Do("click BoxButton2", "click SellChara0", "click SellChara1", "click SellEat");
        Assert.Contains("130KP獲得できます", game.Text("YesNoLabel"));
        game.Do("click Yes", "wait 3");
        Assert.Equal(130, game.Number("KP"));
        Assert.Equal("navi_poison", game.Obj("Navi").GetComponent<SpriteRenderer>().sprite.name);
        game.Do("tap Navi", "wait 2");
        Assert.True(game.Active("PoisonDialog"));
        // After the waits, the detox timer shows just under an hour, from 3590 to 3599 seconds.
        Assert.InRange(game.Timer("DetoxTime"), 3590, 3599);
        game.Do("click PoisonClose", "click BoxButton2", "click SellChara0", "click SellEat");
        // A second feeding while poisoned is refused with a plain message, and no OK action is
        // attached to it, so onOk stays null.
        Assert.StartsWith("すでに毒状態のため使用できません！", game.Text("TextLabel"));
        Assert.Null(game.Obj("Dialog").GetComponent<DialogManager>().onOk);
        // Waiting the full 3600 seconds ends the poison, and Navi's sprite goes back to normal.
        game.Do("click TextOk", "click SellClose", "wait 3600");
        Assert.Equal("navi", game.Obj("Navi").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ThePoisonTutorialRunsTheFirstTimeTheNgBoxHasMushrooms()
    {
        // This game is built without Save, so PrefsPoisonTutorial is missing and the NG box
        // holding one mushroom starts the poison tutorial.
        using var game = new Game("PrefsTutorial", 1, "PrefsFeverTutorial", 1, "PrefsNgBoxList", "2");
        // The first click opens the shop and the second returns home, where the arrow pointing to
        // the NG box appears.
        game.Do("click Tabs/1", "click Tabs/1");
        Assert.True(game.Active("PoisonArrow"));
        game.Do("click BoxButton2");
        Assert.Equal("毒キノコについて説明するのね！", game.Text("TutorialLabel"));
        game.Do(Repeat(6, "click TutorialNext"));
        // Inside the tutorial the player eats the mushroom, opens the poison dialog from Navi and
        // heals it, which turns Navi back to normal.
        game.Do("click SellChara0", "click SellEat", "click Yes", "wait 3", "tap Navi", "click PoisonHeal", "click Yes");
        Assert.Equal("navi", game.Obj("Navi").GetComponent<SpriteRenderer>().sprite.name);
        game.Do(Repeat(3, "click TutorialNext"));
        Assert.False(game.Active("Tutorial"));
        Assert.Equal(1, game.Pref("PrefsPoisonTutorial"));
    }

    [Fact]
    public void TheShopSellsAnItemForKpOrSaysKpIsShort()
    {
        // The first click on ShopItems/2 only shows its balloon, and the second asks to buy it.
        // 250 KP pays the 100 for it, and the 150 left is too little for item 1.
        using var game = new Game(Save("PrefsPoint", 250));
        game.Do("click Tabs/1", "click ShopItems/2");
        Assert.StartsWith("キノコ1つをランダムでランクUP", game.Text("ShopBalloonLabel"));
        game.Do("click ShopItems/2", "click Yes");
        Assert.Equal("アップスターを購入しました！", game.Text("TextLabel"));
        game.Do("click TextOk", "click ShopItems/1", "click ShopItems/1", "click Yes");
        Assert.Equal("KPが足りません！", game.Text("TextLabel"));
        game.Do("click TextOk", "click Tabs/1");
        Assert.Equal(150, game.Number("KP"));
        Assert.Equal(1, game.Number("Badge2/Count"));
    }

    [Fact]
    public void ItemsSpeedUpRankUpAndDetoxOrSayTheyAreMissing()
    {
        // Each consumable starts at one, and both plots end 500 seconds from now. With
        // PrefsNaviDetoxTime 600 and the timestamp at now, Navi starts out poisoned, as the sprite
        // check below shows.
        using var game = new Game(Save("PrefsAnLock", 3, "PrefsConsumeItem0", 1, "PrefsConsumeItem1", 1, "PrefsConsumeItem2", 1,
            "PrefsConsumeItem3", 1, "PrefsConsumeItem4", 1, "PrefsMushroomState0", 1, "PrefsGrowthTime0", In(500),
            "PrefsMushroomState1", 1, "PrefsGrowthTime1", In(500), "PrefsNaviDetoxTime", 600, "PrefsTimeStamp", In(0)));
        game.Do("click Item2", "click Yes");
        // Item2 raises one plot's rarity by one, so the two rare keys add up to 1. Item3 then adds
        // two more, bringing the sum to 3.
        Assert.Equal(1, game.Pref("PrefsMushroomRare0") + game.Pref("PrefsMushroomRare1"));
        game.Do("click Item3", "click Yes");
        Assert.Equal(3, game.Pref("PrefsMushroomRare0") + game.Pref("PrefsMushroomRare1"));
        game.Do("click Item0", "click Yes");
        // After the restart and three seconds, exactly one plot is grown, which the inequality
        // checks. Item1 then finishes both plots.
        game.Restart();
        game.Do("wait 3");
        Assert.True(Grown(game, 1) != Grown(game, 2));
        game.Do("click Item1", "click Yes", "wait 3");
        Assert.True(Grown(game, 1) && Grown(game, 2));
        Assert.Equal("navi_poison", game.Obj("Navi").GetComponent<SpriteRenderer>().sprite.name);
        game.Do("click Item4", "click Yes");
        Assert.Equal("navi", game.Obj("Navi").GetComponent<SpriteRenderer>().sprite.name);
        // Using the last Item4 cures Navi and leaves its badge at 0. Item0 is already spent, so
        // using it again gives the no-item message.
        Assert.Equal(0, game.Number("Badge4/Count"));
        game.Do("click Item0");
        Assert.Equal("アイテムを所持していません！", game.Text("TextLabel"));
    }

    [Fact]
    public void TheSprinklerShortensGrowingPlotsAndRecoversByTheHourOrAnAd()
    {
        // One shower cuts the 900-second growth to 590 to 600 seconds, about 300 seconds shorter,
        // and uses up the charge shown by Mark2.
        using var game = new Game(Save("PrefsMushroomState0", 1, "PrefsGrowthTime0", In(900)));
        game.Do("click Sprinkler");
        Assert.Contains(Host.Objects, o => o.name == "ShowerParticle(Clone)");
        game.Do("tap Soil1");
        Assert.InRange(game.Timer("TimeLeft1"), 590, 600);
        Assert.False(game.Active("Mark2"));
        // An hour and a second later the shower particle is gone and Mark2 is back.
        game.Do("wait 3601");
        Assert.DoesNotContain(Host.Objects, o => o.name == "ShowerParticle(Clone)");
        Assert.True(game.Active("Mark2"));
        // Three more showers use every charge, down to Mark0. The fourth click offers an ad
        // instead, and showing it restores the charge at Mark2.
        game.Do("click Sprinkler", "click Sprinkler", "click Sprinkler");
        Assert.False(game.Active("Mark0"));
        Assert.True(game.Active("AdsBalloon"));
        game.Do("click Sprinkler", "click Yes");
        Assert.Contains("[UnityAds] Show", game.Output);
        Assert.True(game.Active("Mark2"));
    }

    [Fact]
    public void SavingsUnlockPlotsItemsAndTablesAndTellWhatComesNext()
    {
        // 100000 coins is too little for a 200000 deposit but covers 2500 and, later, 70000.
        using var game = new Game(Save("PrefsCoin", 100000));
        game.Do("tap Navi", "click NaviSaving", "input SavingInput 200000", "click SavingSubmit");
        Assert.Equal("コインが足りません！\nもう一度確認して入力してください。", game.Text("SavingConfirmLabel"));
        game.Do("click SavingBack", "input SavingInput 2500", "click SavingSubmit", "click SavingYes");
        // After 2500 coins the next reward is 500 coins away, which puts that threshold at 3000 in
        // total.
        Assert.Equal("2500コイン貯金しました！\n貯金総額2500コイン\n【タイムアップ1個】\n【アップスター1個】\n【土2】\nがアンロックされました！\n次のアンロックで\n肥料・キノコ菌4\nをプレゼント！\n残り500コイン",
            game.Text("SavingResultLabel"));
        game.Do("click AnLockResultClose");
        Assert.Equal(97500, game.Number("Coin"));
        Assert.Equal(2500, game.Number("Saving"));
        Assert.True(game.Active("Soil2"));
        Assert.Equal(1, game.Number("Badge0/Count"));
        Assert.Equal(1, game.Number("Badge2/Count"));
        // Item1_4 stays locked after the first deposit. It opens once the total reaches 72500,
        // along with the third plot, the tables, the left arrow and an OK box limit of 30.
        Assert.False(game.Obj("Item1_4").GetComponent<BoxCollider>().enabled);
        game.Do("tap Navi", "click NaviSaving", "input SavingInput 70000", "click SavingSubmit", "click SavingYes", "click AnLockResultClose");
        Assert.True(game.Obj("Item1_4").GetComponent<BoxCollider>().enabled);
        Assert.True(game.Active("Soil3") && game.Active("TableLeft") && game.Active("TableRight") && game.Active("ArrowL"));
        Assert.Equal(30, game.Number("OkMax"));
        Assert.Equal(2, game.Pref("PrefsConsumeItem4"));
    }

    [Fact]
    public void ThePageMovesLeftAndRightOnceUnlocked()
    {
        // PrefsAnLock 12 opens the side pages. From the left page Soil1 is off screen, and Soil4
        // logs 3 because the log counts plots from zero. Two moves right reach the last page,
        // where ArrowR hides and Soil8 logs 7.
        using var game = new Game(Save("PrefsAnLock", 12));
        game.Do("click ArrowL");
        Assert.False(game.Active("ArrowL"));
        game.Do("tap Soil1");
        Assert.Contains("Soil1 is off screen", game.Output);
        game.Do("tap Soil4");
        Assert.Contains("OnSoil : 3", game.Output);
        game.Do("click SetItemClose", "click ArrowR", "click ArrowR");
        Assert.False(game.Active("ArrowR"));
        game.Do("tap Soil8");
        Assert.Contains("OnSoil : 7", game.Output);
    }

    [Fact]
    public void SpeedPlantReplantsEveryEmptyPlotWithItsLastItems()
    {
        // Three open plots and 1000 coins: replanting all three costs 400 in total. The GrowthItem
        // keys hold the last items for each plot index, so plot 3 (index 2) gets spore type 2,
        // shown as icon_set2_2.
        using var game = new Game(Save("PrefsAnLock", 6, "PrefsCoin", 1000, "PrefsGrowthItem1Type_ID0", 1, "PrefsGrowthItem2Type_ID2", 2));
        game.Do("tap Navi", "click NaviSpeedPlant", "wait 1");
        Assert.True(game.Active("Mushroom1") && game.Active("Mushroom2") && game.Active("Mushroom3"));
        Assert.Equal(600, game.Number("Coin"));
        Assert.Equal("icon_set2_2", game.Sprite("Spore3"));
        Assert.False(game.Active("Frame"));
    }

    [Fact]
    public void TheFeverOpensAtZeroAndPaysForItsSwipes()
    {
        // A fever count of 1 reaches zero with this harvest, which opens the fever. Kinds 0, 1 and
        // 3 are already released, as in the judging test.
        using var game = new Game(Save("PrefsCoin", 0, "PrefsPoint", 0, "PrefsFeverCount", 1, "PrefsMushroomState0", 2,
            "PrefsReleaseCharaCount0", 1, "PrefsReleaseCharaCount1", 1, "PrefsReleaseCharaCount3", 1));
        game.Do("tap Mushroom1", "wait 2");
        Assert.True(game.Active("Fever"));
        game.Do("swipe Fever -100", "swipe Fever -100", "wait 1");
        // After two right swipes the combo reads 2, read left to right, and the fever timer shows
        // 29 after the one-second wait.
        Assert.Equal(2, game.Number("ComboCount", true));
        Assert.Equal(29, game.Number("FeverTimer"));
        // One wrong swipe, +100, ends the combo and hides its display.
        game.Do("swipe Fever -100", "swipe Fever 100");
        Assert.False(game.Active("Combo"));
        // The 33-second wait runs past the end of the fever and brings up FeverNext.
        game.Do("swipe Fever -100", "swipe Fever -100", "wait 33");
        Assert.True(game.Active("FeverNext"));
        game.Do("click FeverNext");
        // The result and total texts are compared whole, so any change to the fever's counts or
        // rates breaks these lines. Starting from zero, the fever pays 255 coins and 25 KP and
        // sets the count back to 10.
        Assert.Equal("6\n5\n1\n3\n\n+ 3%\n- 1%", game.Text("ResultLabel"));
        Assert.Equal("+255コイン\n+25KP", game.Text("TotalLabel"));
        game.Do("click ResultClose");
        Assert.True(game.Active("Home"));
        Assert.Equal(255, game.Number("Coin"));
        Assert.Equal(25, game.Number("KP"));
        Assert.Equal(10, game.Number("FeverCount"));
    }

    [Fact]
    public void TheFirstFeverStartsWithItsTutorial()
    {
        // Without PrefsFeverTutorial the first fever opens with its tutorial, and during it the
        // fever takes no swipes.
        using var game = new Game("PrefsTutorial", 1, "PrefsPoisonTutorial", 1, "PrefsFeverCount", 1, "PrefsMushroomState0", 2,
            "PrefsReleaseCharaCount0", 1, "PrefsReleaseCharaCount1", 1, "PrefsReleaseCharaCount3", 1);
        game.Do("tap Mushroom1", "wait 2");
        Assert.Equal("初めてのフィーバータイムなのね！", game.Text("TutorialLabel"));
        game.Do("swipe Fever 100");
        Assert.Contains("Fever does not take touches now", game.Output);
        game.Do(Repeat(8, "click TutorialNext"));
        Assert.False(game.Active("Tutorial"));
        Assert.Equal("スワイプでスタートなのね！", game.Text("FeverNaviWords"));
        Assert.Equal(1, game.Pref("PrefsFeverTutorial"));
    }

    [Fact]
    public void TheBookShowsCharactersHarvestsLeftAndTheirTalk()
    {
        // Kind 0 has 120 harvests, kind 1 has three and kind 2 has none. Kind 1 still needs 97, so
        // 100 in all, and its talk button stays off. Kind 2 shows ??? and a black face. The talk
        // of kind 0 closes after the third TalkNext.
        using var game = new Game(Save("PrefsReleaseCharaCount0", 120, "PrefsReleaseCharaCount1", 3));
        game.Do("click Tabs/2", "show Face0", "show Face2");
        Assert.Contains("Face0 sprite=chara00_face\n", game.Output);
        Assert.Contains("Face2 sprite=chara02_face color=RGBA(0, 0, 0, 1)", game.Output);
        game.Do("click BookChara1");
        Assert.Equal(97, game.Number("HarvestsLeft"));
        Assert.False(game.Obj("TalkButton").GetComponent<BoxCollider>().enabled);
        game.Do("click DetailClose", "click BookChara2");
        Assert.Equal("???", game.Text("DetailName"));
        game.Do("click DetailClose", "click BookChara0", "click TalkButton");
        Assert.Equal("エノキちゃん、今日もいい天気ね。", game.Text("TalkMessage"));
        game.Do("click TalkNext");
        Assert.Equal("エノキ", game.Text("TalkName"));
        game.Do("click TalkNext", "click TalkNext");
        Assert.False(game.Active("Talk"));
        game.Do("click DetailClose");
        Assert.True(game.Active("LineUp"));
    }

    [Fact]
    public void ABookPageIsSharedWithItsImage()
    {
        using var game = new Game(Save("PrefsReleaseCharaCount0", 120, "PrefsReleaseCharaCount1", 3));
        // Sharing writes the page image into the game's folder as 00.png. The wait lets the share
        // finish, and for a locked kind the image named is 01_lock.png.
        game.Do("click Tabs/2", "click BookChara0", "click Twitter", "wait 0.5");
        Assert.Contains("[SocialConnector] Twitter", game.Output);
        Assert.Contains("image=" + Path.Combine(game.Dir, "00.png"), game.Output);
        Assert.True(File.Exists(Path.Combine(game.Dir, "00.png")));
        game.Do("click DetailClose", "click BookChara1", "click Facebook", "wait 0.5");
        Assert.Contains("[SocialConnector] Facebook", game.Output);
        Assert.Contains("01_lock.png", game.Output);
    }

    [Fact]
    public void TabsSwitchScreensAndMusic()
    {
        // Save() with no pairs is simply past the tutorials. The book plays bgm_zukan, the
        // settings play bgm_game, and clicking the open tab again returns home.
        using var game = new Game(Save());
        game.Do("click Tabs/1");
        Assert.True(game.Active("Shop") && !game.Active("Home"));
        game.Do("click Tabs/2");
        Assert.True(game.Active("Book"));
        Assert.Equal("bgm_zukan", game.Obj("Audio").GetComponent<AudioSource>().clip.name);
        game.Do("click Tabs/3");
        Assert.True(game.Active("Setting"));
        Assert.Equal("bgm_game", game.Obj("Audio").GetComponent<AudioSource>().clip.name);
        game.Do("click Tabs/3");
        Assert.True(game.Active("Home"));
    }

    [Fact]
    public void SoundOffIsKeptAcrossRuns()
    {
        using var game = new Game(Save());
        // The mute setting is saved, so it survives the restart, and the Sound button flips both
        // the sprite and the mute.
        game.Do("click Tabs/3", "click Sound");
        Assert.Equal("sound_off_2", game.Sprite("SoundOff"));
        Assert.True(game.Obj("Audio").GetComponent<AudioSource>().mute);
        game.Restart();
        Assert.True(game.Obj("Audio").GetComponent<AudioSource>().mute);
        game.Do("click Tabs/3", "click Sound");
        Assert.Equal("sound_on_2", game.Sprite("SoundOn"));
        Assert.False(game.Obj("Audio").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void ThePasswordGivesThreeRankUpItemsOnce()
    {
        using var game = new Game(Save());
        // An unknown password is refused, kinoco gives three rank-up items, and entering it again
        // is refused as already used.
        game.Do("click Tabs/3", "click Password", "input AikotobaInput nope", "click AikotobaSubmit");
        Assert.StartsWith("ご入力頂いたあいことばは\nご利用できません。", game.Text("AikotobaResultLabel"));
        game.Do("click AikotobaResultClose", "click Password", "input AikotobaInput kinoco", "click AikotobaSubmit");
        Assert.Equal("入力ありがとうございます\nアップスターを3つ\nプレゼントしました！", game.Text("AikotobaResultLabel"));
        game.Do("click AikotobaResultClose", "click Password", "input AikotobaInput kinoco", "click AikotobaSubmit");
        Assert.Equal("ご入力頂いたあいことばは\nすでに入力済みです。", game.Text("AikotobaResultLabel"));
        game.Do("click AikotobaResultClose", "click Tabs/3");
        Assert.Equal(3, game.Number("Badge2/Count"));
    }

    [Fact]
    public void HelpPagesTermsAndLegalNoticeOpenAndClose()
    {
        using var game = new Game(Save());
        // Help opens on its first page, and HelpPage3 jumps to the savings page. After the terms
        // dialog is closed, the legal notice opens on its own, and closing it leaves no Frame.
        game.Do("click Tabs/3", "click Help");
        Assert.Equal("遊び方", game.Text("HelpTitle"));
        game.Do("click HelpPage3");
        Assert.Equal("貯金", game.Text("HelpTitle"));
        game.Do("click HelpClose", "click Terms");
        Assert.True(game.Active("TermsDialog"));
        game.Do("click TermsClose", "click LegalNotice");
        Assert.True(game.Active("LegalNoticeDialog") && !game.Active("TermsDialog"));
        game.Do("click LegalNoticeClose");
        Assert.False(game.Active("Frame"));
    }

    [Fact]
    public void TheEnemyComesAfterItsTimeAndTappingItGivesKp()
    {
        // The enemy appears between 59 and 61 seconds. Tapping it hides it and gives 10 KP, and
        // another 61 seconds brings it back.
        using var game = new Game(Save("PrefsPoint", 0));
        game.Do("wait 59");
        Assert.False(game.Active("Enemy"));
        game.Do("wait 2", "tap Enemy");
        Assert.False(game.Active("Enemy"));
        Assert.Equal(10, game.Number("KP"));
        game.Do("wait 61");
        Assert.True(game.Active("Enemy"));
    }

    [Fact]
    public void LeavingSchedulesNotificationsAndReturningCatchesUp()
    {
        // Pausing schedules a harvest notice, plus a shower notice in 7200 seconds, since with one
        // of three charges left the two missing charges take an hour each.
        using var game = new Game(Save("PrefsSprinklerCount", 1, "PrefsMushroomState0", 1, "PrefsGrowthTime0", In(5000)));
        game.Do("pause");
        Assert.Contains("[Notification] scheduled \"キノコが収穫できます！\"", game.Output);
        Assert.Contains("[Notification] scheduled \"シャワーが全回復しました！\" in 7200s", game.Output);
        // Moving the saved timestamp two hours back makes the time away count. Resuming then
        // restores the charges and cancels the notices.
        PlayerPrefs.SetString("PrefsTimeStamp", In(-7200));
        game.Do("resume");
        Assert.True(game.Active("Mark2"));
        Assert.Contains("[Notification] cancelled", game.Output);
        // After one shower and a restart, the next charge is about an hour away.
        game.Do("click Sprinkler");
        game.Restart();
        game.Do("wait 1");
        Assert.False(game.Active("Mark2"));
        Assert.InRange(game.Timer("SprinklerTimer"), 3590, 3600);
    }

    [Fact]
    public void ResettingDeletesTheSaveAndRestartsTheScene()
    {
        using var game = new Game(Save("PrefsCoin", 5000));
        // DataReset clears the saved keys and restarts, so the greeting and 0 coins return.
        game.Do("click Tabs/3", "click DataReset");
        Assert.StartsWith("初めまして！", game.Text("TutorialLabel"));
        Assert.Equal(0, game.Number("Coin"));
        Assert.False(PlayerPrefs.HasKey("PrefsCoin"));
    }

    [Fact]
    public void AdsAndAnalyticsReachTheirStandIns()
    {
        // A first run logs the tutorial start event and shows a rectangle banner. The interstitial
        // is absent after the second tab click but shows by the fourth.
        using var first = new Game();
        Assert.Contains("[GoogleAnalytics] EVENT Tutorial/Start", first.Output);
        Assert.Contains("[iMobile] show RECTANGLE", first.Output);
        using var game = new Game(Save());
        game.Do("click Tabs/1", "click Tabs/1");
        Assert.DoesNotContain("show interstitial", game.Output);
        game.Do("click Tabs/1", "click Tabs/1");
        Assert.Contains("[iMobile] show interstitial", game.Output);
    }
}
