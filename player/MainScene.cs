/*
 * Assembles the Main scene entirely in code: it creates the GameManager object, the UI tree under
 * it, the world objects, the nine soil plots and every dialog panel, then hands the references to
 * the scripts that use them. Build is the single entry point and calls the other builders in an
 * order that matters, because later steps read objects that earlier steps return. BuildSell and
 * BuildDialogs fill dictionaries of buttons keyed by name, and the tutorial and GameManager
 * assignments near the end look those buttons up. Every value a script reads is passed through Set
 * as field-name and value pairs. The many values in those calls are the only place the script
 * fields receive them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The Main scene, built in code as the engine would load it: the objects, their components, the
/// serialized values the scripts read and every button wired to what a player reaches through it.
/// </summary>
static class MainScene
{
    /// <summary>
    /// Sizes the per-character arrays built here: ReleaseCharaNum, the judge's charaWords, the book
    /// entries and the book's dText. Other per-character arrays are written out by hand with eight
    /// entries each: poison, the sell prices, dNameText and talkSubNums. They do not follow this
    /// constant, so changing it means editing them too.
    /// </summary>
    const int CharaCount = 8;

    /// <summary>
    /// Order is load-bearing. Soils must exist before the delete buttons that call
    /// soils[i].OnDelete. BuildSell and BuildDialogs must run before the tutorial and GameManager
    /// Set calls, which index their dictionaries by button name. A missing key there throws
    /// KeyNotFoundException and the scene is never finished.
    /// </summary>
    public static void Build()
    {
        // ---- GameManager and the UI tree GameManager.Start looks up ----
        var gmObj = Obj("GameManager", null);
        // The GameController tag is set on the object that carries GameManager, so other code can
        // find it by tag.
        gmObj.tag = "GameController";
        var gm = gmObj.AddComponent<GameManager>();
        var uiRoot = Obj("UI Root", gmObj.transform).transform;
        var camObj = Obj("MainCamera", uiRoot);
        // Unity's Camera.main finds the camera by the MainCamera tag, so the tag goes on the
        // object that gets the Camera component.
        camObj.tag = "MainCamera";
        var cam = camObj.AddComponent<Camera>();
        var ui = Obj("UI", camObj.transform).transform;
        var tabUIs = Obj("TabUIs", ui).transform;
        var homeObj = Obj("Home", tabUIs);
        // Only Home starts active. Shop, Book and Setting are created inactive, so the scene opens
        // on the home tab.
        var shopObj = Obj("Shop", tabUIs, active: false);
        var bookObj = Obj("Book", tabUIs, active: false);
        var settingObj = Obj("Setting", tabUIs, active: false);
        var home = homeObj.AddComponent<Home>();
        var shop = shopObj.AddComponent<Shop>();
        var book = bookObj.AddComponent<Book>();
        var setting = settingObj.AddComponent<Setting>();
        var dmObj = Obj("Dialog", ui);
        var dm = dmObj.AddComponent<DialogManager>();
        var tutorialObj = Obj("Tutorial", ui, active: false);
        var tutorial = tutorialObj.AddComponent<Tutorial>();

        var moneyFrame = Obj("MoneyFrame", ui).transform;
        // One money display per tab. Only the HomeMoney entry starts active, which matches the
        // home tab being the only active tab.
        foreach (var n in new[] { "HomeMoney", "ShopMoney", "BookMoney", "SettingMoney" })
            Obj(n, moneyFrame, active: n == "HomeMoney");
        var commonUI = Obj("CommonUI", ui, 0, 500).transform;
        // The last argument to Digits is the digit count: seven for coins and points, eight for
        // savings.
        var coinNum = Digits<Number>("Coin", commonUI, 7);
        var pointNum = Digits<Number>("KP", commonUI, 7);
        var savingNum = Digits<SavingNumber>("Saving", commonUI, 8);
        var uiBg = Sprite("UIBg", ui, "bg", active: false);

        // ---- world objects ----
        var spBg = Add<SpriteRenderer>(Obj("SpBg", gmObj.transform));
        var tables = Obj("Tables", gmObj.transform);
        Obj("TableCenter", tables.transform);
        // The side tables start inactive at x = ±640, the same offset the side soil pages and the
        // L/R tween targets use.
        var tableLeft = Obj("TableLeft", tables.transform, -640, 0, false);
        var tableRight = Obj("TableRight", tables.transform, 640, 0, false);
        var soilSPs = Obj("SoilSPs", gmObj.transform);
        var objManager = Obj("Objects", gmObj.transform);
        var naviObj = Obj("Navi", gmObj.transform);
        var enemyObj = Obj("Enemy", gmObj.transform, active: false);
        var poisonMushroom = Obj("PoisonMushroom", gmObj.transform, active: false);
        Add<SpriteRenderer>(poisonMushroom, "sprite", Asset<Sprite>("poison_mushroom"));

        var naviNormal = Asset<Sprite>("navi");
        // Navi gets its own SpriteRenderer as "body" plus two sprites. The normal sprite is both
        // the renderer's starting sprite and "normalSprite", so swapping back after poison
        // restores the same asset.
        var navi = Add<Navi>(naviObj, "body", Add<SpriteRenderer>(naviObj, "sprite", naviNormal),
            "normalSprite", naviNormal, "poisonSprite", Asset<Sprite>("navi_poison"));
        Collider2D<CircleCollider2D>(naviObj, "Navi", 120);
        Add<SpriteRenderer>(enemyObj, "sprite", Asset<Sprite>("enemy"));
        // The enemy's collider is created inline, so the Enemy component and the object share the
        // one CircleCollider2D.
        var enemy = Add<Enemy>(enemyObj, "homePosition", new Vector3(200, 200, 0), "size", true,
            "myCol", Collider2D<CircleCollider2D>(enemyObj, "Enemy", 100));

        var effects = BuildEffects(gmObj.transform);
        var bgm = Obj("Audio", gmObj.transform).AddComponent<AudioSource>();
        var se = Obj("AudioSE", gmObj.transform).AddComponent<AudioSource>();

        // ---- plots: three on each page; plots 2 and 3 and the side pages are unlocked by savings ----
        var plot2 = Obj("Plot2", objManager.transform);
        var plot3 = Obj("Plot3", objManager.transform);
        var soilsLeft = Obj("SoilsLeft", objManager.transform, active: false);
        var soilsRight = Obj("SoilsRight", objManager.transform, active: false);
        // One parent per soil index. Soil 0 sits directly under Objects, soils 1 and 2 under Plot2
        // and Plot3, soils 3–5 under SoilsLeft and soils 6–8 under SoilsRight. The side pages are
        // hidden through their parents, which start inactive.
        var soilParents = new[] { objManager.transform, plot2.transform, plot3.transform,
            soilsLeft.transform, soilsLeft.transform, soilsLeft.transform,
            soilsRight.transform, soilsRight.transform, soilsRight.transform };
        var soils = new Soil[9];
        for (int i = 0; i < 9; i++)
        {
            // Indices 0–2 are page 0, 3–5 page -1 (left) and 6–8 page 1 (right).
            int page = i < 3 ? 0 : i < 6 ? -1 : 1;
            // Each page is offset by 640 and the three slots on it by 200. For example, i = 3
            // gives -640 + (0 - 1)·200 = -840, i = 4 gives -640, i = 8 gives 640 + 200 = 840, and
            // i = 1 gives 0 + 0 = 0.
            float x = page * 640 + (i % 3 - 1) * 200;
            // Soils 1 and 2 are passed as locked and are created inactive. The side soils are
            // created active but stay hidden while their page parent is inactive.
            soils[i] = BuildSoil(i, page, soilParents[i], x, i == 1 || i == 2);
        }

        var homeAnchor = Obj("Anchor(Bottom)", homeObj.transform, 0, -500).transform;
        var homeButtons = Obj("HomeButtons", homeAnchor).transform;
        var boxOk = Button("BoxButton1", homeButtons, home.ShowOkBoxSell, x: -250, y: 0);
        var boxNg = Button("BoxButton2", homeButtons, home.ShowNgBoxSell, x: 250, y: 0);
        var okCount = Digits<Number>("OkCount", boxOk.transform, 2);
        var okMaxNum = Digits<Number>("OkMax", boxOk.transform, 2);
        var ngCount = Digits<Number>("NgCount", boxNg.transform, 2);
        var ngMaxNum = Digits<Number>("NgMax", boxNg.transform, 2);
        // The order here pairs each action with Item0–Item4 and with badges[0–4] in the loop
        // below. It also matches the five slots of consumeItems given to GameManager.
        System.Action[] itemUses = { gm.useTime, gm.useALLTime, gm.useRankUP, gm.useALLRankUP, gm.useDetox };
        var items = new UIButton[5];
        var badges = new BadgeNumber[5];
        for (int i = 0; i < 5; i++)
        {
            items[i] = Button("Item" + i, homeButtons, itemUses[i]);
            var badgeObj = Obj("Badge" + i, items[i].transform);
            var badgeNum = Digits<Number>("Count", badgeObj.transform, 2);
            // Each badge gets its own two-digit Number, that number's transform and a "badge"
            // sprite. tempNum starts at -1, a value no item count takes, presumably so the first
            // comparison differs.
            badges[i] = Add<BadgeNumber>(badgeObj, "myNum", badgeNum, "myTrans", badgeNum.transform,
                "badge", Add<UISprite>(badgeObj, "spriteName", "badge"), "tempNum", -1);
        }
        var sprinkler = Button("Sprinkler", homeButtons, gm.useShower);
        var spMarks = Obj("SprinklerMarks", sprinkler.transform).transform;
        // Three marks are placed under the sprinkler button. The same SprinklerMarks transform is
        // handed to GameManager as spMarks.
        for (int i = 0; i < 3; i++) Sprite("Mark" + i, spMarks, "sprinkler_mark");
        var showerTimer = Timer("SprinklerTimer", sprinkler.transform);
        var adsBalloon = Obj("AdsBalloon", sprinkler.transform, active: false);
        // The page arrows start inactive and are kept as GameObjects so GameManager can show or
        // hide them.
        var arrowL = Button("ArrowL", homeObj.transform, gm.MoveLeft, false).gameObject;
        var arrowR = Button("ArrowR", homeObj.transform, gm.MoveRight, false).gameObject;
        var feverGauge = Sprite("FeverGauge", homeObj.transform, "fever_gauge");
        var feverNum = Digits<Number>("FeverCount", homeObj.transform, 2);
        var tutorialArrowHome = Sprite("PoisonArrow", homeObj.transform, "arrow", false).transform;
        var tutorialPosiHome = Obj("PoisonTutorialPosition", homeObj.transform).transform;

        var deleteButtons = Obj("DeleteButtons", homeObj.transform).transform;
        // Delete button N calls OnDelete on soils[N-1]. Button 1 is live from the start, matching
        // soil 0 being the only unlocked plot.
        var delete1 = Button("DeleteButton1", deleteButtons, soils[0].OnDelete).gameObject;
        var plotButtons2 = Obj("PlotButtons2", deleteButtons).transform;
        var plotButtons3 = Obj("PlotButtons3", deleteButtons).transform;
        // The delete buttons for soils 1 and 2 start inactive, like their soils. They are later
        // given to GameManager as anlockSoilBtn2/3, and PlotButtons2/3 go to the tutorial.
        var delete2 = Button("DeleteButton2", plotButtons2, soils[1].OnDelete, false).gameObject;
        var delete3 = Button("DeleteButton3", plotButtons3, soils[2].OnDelete, false).gameObject;
        var deleteLeft = Obj("DeleteButtonsLeft", deleteButtons, active: false);
        var deleteRight = Obj("DeleteButtonsRight", deleteButtons, active: false);
        // Side-page delete buttons are created active under DeleteButtonsLeft/Right, which start
        // inactive. Indices 3–5 go to the left group and 6–8 to the right group.
        for (int i = 3; i < 9; i++)
            Button("DeleteButton" + (i + 1), (i < 6 ? deleteLeft : deleteRight).transform, soils[i].OnDelete);

        // BuildSell also returns its named buttons, which the tutorial Set reads by key:
        // SellClose, SellChara0, AllSelect, SellOk and SellEat.
        var sell = BuildSell(homeObj.transform, home, out var sellButtons);
        Set(home, "mainCamera", cam, "badgeNums", badges, "okNumber", okCount, "ngNumber", ngCount,
            "okMax", okMaxNum, "ngMax", ngMaxNum, "sell", sell, "enemyTime", 60, "maxEnemyTime", 60,
            "tutorialArrow", tutorialArrowHome, "tutorialPosi", tutorialPosiHome);

        // ---- tabs ----
        var tabsObj = Obj("Tabs", ui, 0, -560);
        var tab = tabsObj.AddComponent<Tab>();
        var tabButtons = new UIButton[4];
        // The loop starts at 1, so tabButtons[0] stays null and no tab object is built for the
        // home entry. Each iteration creates a sprite, a BoxCollider so it can be clicked, and a
        // UIButton.
        for (int i = 1; i <= 3; i++)
        {
            var tabSprite = Add<UISprite>(Obj(i.ToString(), tabsObj.transform));
            // Index 0 of this name table is never read because i starts at 1.
            tabSprite.spriteName = new[] { "", "tab_shop", "tab_book", "tab_setting" }[i];
            tabSprite.gameObject.AddComponent<BoxCollider>();
            tabButtons[i] = tabSprite.gameObject.AddComponent<UIButton>();
            // tabSprite is declared inside the loop body, so each lambda captures its own sprite.
            // Every tab reports itself to TabChange.
            tabButtons[i].onClick.Add(new EventDelegate(() => tab.TabChange(tabSprite)));
        }
        // tabName carries four names, with tab_select at index 0, while only indices 1–3 have
        // objects. The book tab's sprite (index 2) is also handed over separately as "book".
        Set(tab, "tabName", new[] { "tab_select", "tab_shop", "tab_book", "tab_setting" },
            "book", tabButtons[2].GetComponent<UISprite>());

        BuildShop(shop);
        var judge = BuildJudge(ui, book);
        var fever = BuildFever(ui);
        // The detail close button and the two share buttons are returned through out parameters
        // only because the tutorial Set needs them.
        BuildBook(book, out var detailClose, out var twitter, out var facebook);
        BuildSetting(setting, gm, dm);
        // UIManager gets the money frame and tab container built above, plus the book, judge and
        // fever components returned by their builders.
        var uiManager = Add<UIManager>(Obj("UIManager", ui), "MoneyFrame", moneyFrame, "TabUIs", tabUIs,
            "book", book, "judge", judge, "fever", fever);
        // panels maps every dialog button name to its UIButton. It is read by the tutorial Set
        // below and by the GameManager Set for the Item*_4/5 buttons.
        var panels = BuildDialogs(dm, gm, fever);

        // ---- tutorial ----
        var tFrame = Obj("TutorialFrame", tutorialObj.transform).transform;
        var tLabel = Label("TutorialLabel", tFrame);
        // Passing null as the click action leaves the next button with no handler wired here.
        var tNext = Button("TutorialNext", tutorialObj.transform, null);
        var tArrow = Sprite("TutorialArrow", tutorialObj.transform, "arrow", false).transform;
        // The tutorial is given the concrete buttons and transforms it points at or enables, taken
        // from the home area, tabs, sell screen and dialogs. The key names must match the names
        // used when those buttons were created.
        Set(tutorial, "tutorialLabel", tLabel, "tutorialFrame", tFrame, "tutorialArrow", tArrow,
            "tutorialBtn", tNext.gameObject, "tutorialSoil", soils[0], "soil1", soils[0].transform,
            "soilBtn2", plotButtons2.gameObject, "soilBtn3", plotButtons3.gameObject, "soil2", plot2, "soil3", plot3,
            "shop", tabButtons[1], "book", tabButtons[2], "setting", tabButtons[3], "TargetMoneyFrame", commonUI,
            "homeButtons", homeButtons, "deleteBtn", delete1, "dialogNoBtn", panels["SetItemClose"],
            "set1_2", panels["Item1_2"], "set1_3", panels["Item1_3"], "set2_2", panels["Item2_2"], "set2_3", panels["Item2_3"],
            "setOkBtn", panels["SetItemOk"], "sprinkerBtn", sprinkler, "detailCloseBtn", detailClose,
            "twitterBtn", twitter, "faceBtn", facebook, "item0", items[0], "item1", items[1], "item2", items[2],
            "item3", items[3], "item4", items[4], "box", boxOk, "poisonBox", boxNg, "buyClose", sellButtons["SellClose"],
            "chara0", sellButtons["SellChara0"], "allselectBtn", sellButtons["AllSelect"], "okBtn", sellButtons["SellOk"],
            "eatBtn", sellButtons["SellEat"], "yesBtn", panels["Yes"], "noBtn", panels["No"],
            "myMoney", coinNum.transform, "myKP", pointNum.transform, "healBtn", panels["PoisonHeal"], "closeBtn", panels["PoisonClose"]);

        // ---- GameManager's serialized values ----
        var tableData = new (string name, int value)[] { ("", 0), ("タイムアップ1個", 500), ("アップスター1個", 1000),
            ("土2", 2000), ("肥料・キノコ菌4", 3000), ("Dr.ヒール1個", 5000), ("土3", 7000), ("Box容量+15", 10000),
            ("オールタイムアップ1個", 15000), ("オールアップスター1個", 20000), ("全アイテム1個ずつ", 30000),
            ("左テーブル", 50000), ("右テーブル", 70000) };
        // The method group Asset<AudioClip> is applied to each name, so bgmClips keeps this order:
        // game, siwake, fever, zukan.
        var bgmClips = new[] { "bgm_game", "bgm_siwake", "bgm_fever", "bgm_zukan" }.Select(Asset<AudioClip>).ToArray();
        // Every type index 0–7 appears in exactly one of normalTypes, rareTypes and sRareTypes,
        // and "poison" has one flag per type (2, 4 and 7 are true). The growth time tables pair
        // element by element, each minimum below its maximum (for example 300 to 600). The tween
        // pairs for the side pages are the centre pair shifted by ±640 in x.
        Set(gm, "UNITYADS_ANDROID", "unityads-android", "UNITYADS_IOS", "unityads-ios",
            "showerSTime", 300, "feverCountFix", 10, "showerTimeFix", 3600, "detoxTimeFix", 3600,
            "consumeItems", new int[5], "nonConsumeItems", new int[0], "soils", soils,
            "spMarks", spMarks, "poisonMushroom", poisonMushroom.transform,
            "normalTypes", new[] { 0, 1, 3 }, "rareTypes", new[] { 2, 5 }, "sRareTypes", new[] { 4, 6, 7 },
            "poison", new[] { false, false, true, false, true, false, false, true },
            "feverGauge", feverGauge, "mySavingNum", savingNum, "showerRNum", showerTimer,
            "myCoinNum", coinNum, "myPointNum", pointNum, "feverNumber", feverNum, "maxEatCount", 30,
            "uiManager", uiManager, "commonUI", commonUI, "tutorial", tutorial, "tabs", tab, "home", home,
            "effecManager", effects, "objManager", objManager, "dManager", dm, "uiBg", uiBg, "spBg", spBg,
            "defSP", Asset<Sprite>("bg_home"), "judgeSP", Asset<Sprite>("bg_judge"), "feverSP", Asset<Sprite>("bg_fever"),
            "tables", tables, "soilSPs", soilSPs, "navi", navi, "enemy", enemy, "mainCam", camObj.transform,
            "ArrowL", arrowL, "ArrowR", arrowR, "adsBalloon", adsBalloon, "audioBGM", bgm, "audioSE", se,
            "aClipBGM", bgmClips, "playAudio", GameManager.PlayAudio.stop, "maxCharaCount", CharaCount,
            "ReleaseCharaNum", new int[CharaCount], "itemType1Value", new[] { 0, 100, 300, 500, 1000 },
            "itemType2Value", new[] { 0, 100, 300, 500, 1000 },
            "shopItemName", new[] { "タイムアップ", "オールタイムアップ", "アップスター", "オールアップスター", "Dr.ヒール" },
            "shopItemKP", new[] { 100, 300, 100, 300, 200 },
            "growthTimeMax", new[] { 600, 1800, 3600 }, "growthTimeMin", new[] { 300, 1200, 2700 },
            "tweenMovePoison", new[] { new Vector3(0, 200, 0), Vector3.zero },
            "tweenMoveNonPoison", new[] { new Vector3(0, 200, 0), Vector3.zero },
            "tweenMovePoisonL", new[] { new Vector3(-640, 200, 0), new Vector3(-640, 0, 0) },
            "tweenMoveNonPoisonL", new[] { new Vector3(-640, 200, 0), new Vector3(-640, 0, 0) },
            "tweenMovePoisonR", new[] { new Vector3(640, 200, 0), new Vector3(640, 0, 0) },
            "tweenMoveNonPoisonR", new[] { new Vector3(640, 200, 0), new Vector3(640, 0, 0) },
            "anLockItemData", tableData.Select((d, i) => new AnLockItemData { anlockId = i, anlockName = d.name, anlockValue = d.value }).ToList(),
            "anlockSoilObj2", soils[1].gameObject, "anlockSoilObj3", soils[2].gameObject,
            "anlockSoilLeft", soilsLeft, "anlockSoilRight", soilsRight, "tableLeft", tableLeft, "tableRight", tableRight,
            "anlockSoilBtn2", delete2, "anlockSoilBtn3", delete3, "anlockSoilBtnL", deleteLeft, "anlockSoilBtnR", deleteRight,
            "iCollider1_4", panels["Item1_4"].GetComponent<BoxCollider>(), "iCollider1_5", panels["Item1_5"].GetComponent<BoxCollider>(),
            "iCollider2_4", panels["Item2_4"].GetComponent<BoxCollider>(), "iCollider2_5", panels["Item2_5"].GetComponent<BoxCollider>(),
            "iBtn1_4", panels["Item1_4"], "iBtn1_5", panels["Item1_5"], "iBtn2_4", panels["Item2_4"], "iBtn2_5", panels["Item2_5"],
            "tex", new Texture2D[0], "tex_lock", new Texture2D[0]);
        // Each name is both the GameManager field name and the audio asset name, so renaming one
        // side breaks the match.
        foreach (var s in new[] { "badSE", "coinSE", "eatSE", "enemySE", "goodSE", "kekkaSE", "kinokoSE", "okSE", "siwakeSE", "sprinklerSE" })
            Set(gm, s, Asset<AudioClip>(s));
    }

    /// <summary>
    /// Builds one plot. id is zero-based while the object names are one-based, so id 0 becomes
    /// Soil1, Mushroom1 and so on. The soil sits at y = -250, and locked soils start inactive.
    /// </summary>
    static Soil BuildSoil(int id, int page, Transform parent, float x, bool locked)
    {
        var soilObj = Obj("Soil" + (id + 1), parent, x, -250, !locked);
        Collider2D<BoxCollider2D>(soilObj, "Soil", 160);
        var soil = soilObj.AddComponent<Soil>();
        // The mushroom starts inactive at local z = -1 and its collider starts disabled, so it
        // cannot be tapped until something enables it. The soil's own BoxCollider2D stays active.
        var mushObj = Obj("Mushroom" + (id + 1), soilObj.transform, active: false);
        mushObj.transform.localPosition = new Vector3(0, 0, -1);
        var mushCol = Collider2D<CircleCollider2D>(mushObj, "Mushroom", 100);
        mushCol.enabled = false;
        var placard = Obj("Placard" + (id + 1), mushObj.transform);
        // Mushroom and soil reference each other: the mushroom gets mySoil here, and the soil gets
        // the mushroom in the Set below.
        var mushroom = Add<MushRoom>(mushObj, "mySoil", soil, "myTrans", mushObj.transform, "myCol", mushCol, "placard", placard);
        var holder = Obj("StatusHolder" + (id + 1), soilObj.transform).transform;
        var status = Obj("Status" + (id + 1), holder, active: false);
        // The status group starts inactive and holds both item icons and the time-left timer, so
        // hiding it hides all three.
        Set(soil, "soilID", id, "pageNumber", page, "mushroom", mushroom,
            "item1", Sprite("Fertilizer" + (id + 1), status.transform, "icon_set1_0"),
            "item2", Sprite("Spore" + (id + 1), status.transform, "icon_set2_0"),
            "status", status, "tNum", Timer("TimeLeft" + (id + 1), status.transform));
        return soil;
    }

    static EffectManager BuildEffects(Transform parent)
    {
        // All particle objects sit under Prefabs, which starts inactive, so none of them run in
        // the scene on their own.
        var fx = Obj("EffectManager", parent);
        var prefabs = Obj("Prefabs", fx.transform, active: false).transform;
        var manager = fx.AddComponent<EffectManager>();
        foreach (var n in new[] { "feverOkParticle", "feverMissParticle", "completeParticle", "useShowerItemParticle",
            "useRankItemParticle", "useTimeItemParticle", "poisonParticle", "correctParticle", "missParticle",
            "showerParticle", "feverStartParticle" })
        {
            // The object name is the field name with its first letter upper-cased, for example
            // feverOkParticle becomes FeverOkParticle. The lower-case name is still the key passed
            // to Set.
            var p = Obj(char.ToUpper(n[0]) + n.Substring(1), prefabs);
            var ps = p.AddComponent<ParticleSystem>();
            Add<myParticle>(p, "particle", ps);
            Set(manager, n, p);
        }
        return manager;
    }

    /// <summary>
    /// Builds the inactive sell screen and fills buttons with the five entries other code needs:
    /// SellChara0, SellOk, SellEat, AllSelect and SellClose.
    /// </summary>
    static Sell BuildSell(Transform parent, Home home, out Dictionary<string, UIButton> buttons)
    {
        var sellObj = Obj("Sell", parent, active: false);
        var sell = sellObj.AddComponent<Sell>();
        buttons = new Dictionary<string, UIButton>();
        var coinObj = Obj("SellCoin", sellObj.transform);
        var kpObj = Obj("SellKP", sellObj.transform);
        var charas = Obj("BuyCharas", sellObj.transform).transform;
        var checks = new GameObject[30];
        for (int i = 0; i < 30; i++)
        {
            // The check marker is created before its button so the click lambda can refer to it.
            // It is then moved under the button. check is a per-iteration local, so each of the 30
            // buttons selects its own marker.
            var check = Obj(i.ToString(), null, active: false);
            checks[i] = check;
            var b = Button("SellChara" + i, charas, () => sell.BuySelect(check), false);
            check.transform.parent = b.transform;
            if (i == 0) buttons["SellChara0"] = b;
        }
        foreach (var (n, a) in new (string, System.Action)[] { ("SellOk", sell.OnBuyComfirm), ("SellEat", sell.OnEatComfirm),
            ("AllSelect", sell.AllSelect), ("SellClose", home.HideBoxSell) })
            buttons[n] = Button(n, sellObj.transform, a);
        // mCoinPrice and mKPrice hold one entry per character type, eight each, and each KP price
        // is a tenth of the coin price. The two totals use NumberRight with six digits.
        Set(sell, "mCoinPrice", new[] { 100, 100, 300, 100, 1000, 300, 1000, 1000 },
            "mKPrice", new[] { 10, 10, 30, 10, 100, 30, 100, 100 }, "coinObj", coinObj, "kpObj", kpObj,
            "coin", Digits<NumberRight>("SellCoinTotal", coinObj.transform, 6),
            "kp", Digits<NumberRight>("SellKPTotal", kpObj.transform, 6), "buyCharas", charas, "checks", checks,
            "PageL", Button("SellPageL", sellObj.transform, sell.PrePage, false).gameObject,
            "PageR", Button("SellPageR", sellObj.transform, sell.NextPage, false).gameObject,
            "okBtn", buttons["SellOk"].gameObject, "ngBtn", buttons["SellEat"].gameObject);
        return sell;
    }

    static void BuildShop(Shop shop)
    {
        var balloon = Obj("ShopBalloon", shop.transform, 0, 200).transform;
        var labels = new UILabel[5];
        var list = Obj("ShopItems", shop.transform).transform;
        for (int i = 0; i < 5; i++)
        {
            // Each shop item's sprite name comes from its index (shop_item0 to shop_item4). The
            // collider and UIButton make it clickable, and itemSprite is a per-iteration local, so
            // each lambda passes its own sprite to ItemSelect.
            var itemSprite = Add<UISprite>(Obj(i.ToString(), list), "spriteName", "shop_item" + i);
            itemSprite.gameObject.AddComponent<BoxCollider>();
            itemSprite.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => shop.ItemSelect(itemSprite)));
            Add<ShopItem>(itemSprite.gameObject, "itemPrice", Digits<Number>("Price", itemSprite.transform, 3));
            labels[i] = Label("ItemKP", itemSprite.transform);
        }
        // itemLabel is the five ItemKP labels in item order. selectColor is the tint used for the
        // chosen item and defColor (white) for the rest.
        Set(shop, "shopBalloon", balloon, "shopBalloonLabel", Label("ShopBalloonLabel", balloon), "itemLabel", labels,
            "defColor", Color.white, "selectColor", new Color(1f, 0.8f, 0.4f));
    }

    static Judge BuildJudge(Transform ui, Book book)
    {
        // The Judge overlay starts inactive. Its BoxCollider covers the object it sits on.
        var judgeObj = Obj("Judge", ui, active: false);
        judgeObj.AddComponent<BoxCollider>();
        var charaObj = Obj("JudgeChara", judgeObj.transform);
        var child = Obj("JudgeCharaBody", charaObj.transform).transform;
        // The face and hair renderers live under a separate child transform, which is passed as
        // childTrans apart from the character's own transform.
        var sprites = new[] { Add<SpriteRenderer>(Obj("JudgeCharaFace", child)), Add<SpriteRenderer>(Obj("JudgeCharaHair", child)) };
        var chara = Add<JudgeCharacter>(charaObj, "myTrans", charaObj.transform, "childTrans", child, "mySprites", sprites);
        var movePoints = Obj("MovePoints", judgeObj.transform);
        // The left and right move points mirror each other in x: (-150,150)/(150,150),
        // (-300,0)/(300,0) and (-250,-450)/(250,-450).
        var left = new[] { Obj("Left0", movePoints.transform, -150, 150), Obj("Left1", movePoints.transform, -300, 0), Obj("Left2", movePoints.transform, -250, -450) };
        var right = new[] { Obj("Right0", movePoints.transform, 150, 150), Obj("Right1", movePoints.transform, 300, 0), Obj("Right2", movePoints.transform, 250, -450) };
        var cBalloon = Obj("CharaBalloon", judgeObj.transform, 0, 350);
        var naviBalloon = Obj("NaviBalloon", judgeObj.transform, -200, -300);
        // The enemy balloon starts inactive, unlike the chara and navi balloons.
        var enemyBalloon = Obj("EnemyBalloon", judgeObj.transform, 200, -300, false);
        // charaWords holds one identical line per character, CharaCount entries in all. The navi
        // text arrays hold two, two and one entries.
        var judge = Add<Judge>(judgeObj, "chara", chara, "book", book,
            "rank", Sprite("JudgeRank", judgeObj.transform, "runk_0"),
            "cLabel", Label("CharaWords", cBalloon.transform), "nLabel", Label("NaviWords", naviBalloon.transform),
            "eLabel", Label("EnemyWords", enemyBalloon.transform), "naviBalloon", naviBalloon.transform,
            "enemyBalloon", enemyBalloon.transform, "posiFix", new Vector3(0, -120, 0),
            "charaWords", Enumerable.Range(0, CharaCount).Select(i => "ワタシは食用？それとも毒？").ToArray(),
            "naviTexts1", new[] { "うーん…わからないのね", "どっちかわからないのね…" },
            "naviTexts2", new[] { "食用っぽい気がするのね", "毒っぽい気がするのね" },
            "naviTexts3", new[] { "よく見て決めるのね！" },
            "enemyTexts", new[] { "毒にきまってるだろ！", "食べちゃえよ！" },
            "TransLeft", left.Select(o => o.transform).ToArray(), "TransRight", right.Select(o => o.transform).ToArray(),
            "movePoints", movePoints);
        return judge;
    }

    static Fever BuildFever(Transform ui)
    {
        // The fever overlay and its BoxCollider both start off. The collider is passed as myBox so
        // Fever can enable it itself.
        var feverObj = Obj("Fever", ui, active: false);
        var box = feverObj.AddComponent<BoxCollider>();
        box.enabled = false;
        var queue = Obj("FeverQueue", feverObj.transform, 0, 300).transform;
        // Three "clear" sprites in the queue form the upcoming-character row, passed as fCharaSp.
        var next = Enumerable.Range(0, 3).Select(i => Sprite("FeverNext" + i, queue, "clear")).ToArray();
        var blown = new BlowOffCharacter[3];
        for (int i = 0; i < 3; i++)
        {
            var b = Obj("Blown" + i, feverObj.transform, active: false);
            // Each blown character gets its own Rigidbody2D and box collider and starts inactive.
            // power is 1500.
            var body = b.AddComponent<Rigidbody2D>();
            Collider2D<BoxCollider2D>(b, "Untagged", 100);
            blown[i] = Add<BlowOffCharacter>(b, "power", 1500f, "mySp", Add<UISprite>(b), "myRigid", body);
        }
        // Two tall Finish-tagged colliders, 100 × 2000, stand at x = -500 and x = 500 on either
        // side of the fever area.
        foreach (var (n, x) in new[] { ("FinishL", -500f), ("FinishR", 500f) })
            Collider2D<BoxCollider2D>(Obj(n, feverObj.transform, x, 0), "Finish", 100, true).size = new Vector2(100, 2000);
        var naviBalloon = Obj("FeverNaviBalloon", feverObj.transform, -200, -350);
        var combo = Obj("Combo", feverObj.transform, active: false);
        var comboNum = Digits<NumberRight>("ComboCount", combo.transform, 3);
        // bCharaSub is blown[0], the same component as the first entry of bCharaMain, not a fourth
        // object.
        return Add<Fever>(feverObj, "maxNum", 30, "fCharaSp", next, "spriteParent", queue, "bCharaMain", blown,
            "bCharaSub", blown[0], "nLabel", Label("FeverNaviWords", naviBalloon.transform), "naviBalloon", naviBalloon.transform,
            "tutorialPosi", Obj("FeverTutorialPosition", feverObj.transform).transform, "posiFix", new Vector3(0, -120, 0),
            "comboAnime", combo.AddComponent<Animation>(), "comboNum", comboNum,
            "timer", Digits<Number>("FeverTimer", feverObj.transform, 2, true), "myBox", box,
            "naviTexts", new[] { "その調子なのね！", "がんばるのね！" });
    }

    static void BuildBook(Book book, out UIButton detailClose, out UIButton twitter, out UIButton facebook)
    {
        var lineUp = Obj("LineUp", book.transform);
        var charas = new BookChara[CharaCount];
        for (int i = 0; i < CharaCount; i++)
        {
            // num is a per-iteration copy, so each book button passes its own index string ("0" to
            // "7") rather than the final loop value.
            string num = i.ToString();
            var b = Button("BookChara" + i, lineUp.transform, () => book.SelectCharacterDetail(num));
            // Asset names are built as "chara0" + i, giving chara00 to chara07. Both sprites start
            // tinted black.
            var sprites = new[] { Add<SpriteRenderer>(Obj("Face" + i, b.transform), "sprite", Asset<Sprite>("chara0" + i + "_face"), "color", Color.black),
                Add<SpriteRenderer>(Obj("Hair" + i, b.transform), "sprite", Asset<Sprite>("chara0" + i + "_hair"), "color", Color.black) };
            charas[i] = Add<BookChara>(b.gameObject, "mySprites", sprites);
        }
        // The detail view and talk view start inactive. The talk button's BoxCollider is handed
        // over as talkCol so it can be switched separately from the button.
        var detail = Obj("Detail", book.transform, active: false);
        var lockFrame = Obj("LockFrame", detail.transform);
        var talkBtn = Button("TalkButton", detail.transform, book.TalkStart);
        detailClose = Button("DetailClose", detail.transform, book.CloseDetail);
        twitter = Button("Twitter", detail.transform, book.OnTwitter);
        facebook = Button("Facebook", detail.transform, book.OnFaceBook);
        var talk = Obj("Talk", book.transform, active: false);
        Button("TalkNext", talk.transform, book.NextTalk);
        // lockNumber is a three-digit Number inside the lock frame. dNameText and talkSubNums hold
        // one entry per character, eight each.
        Set(book, "bCharas", charas, "lineUP", lineUp, "detail", detail, "talk", talk,
            "lockNumber", Digits<Number>("HarvestsLeft", lockFrame.transform, 3, true),
            "table1", Obj("BookTable1", book.transform, 0, 200).transform, "table2", Obj("BookTable2", book.transform, 0, 0).transform,
            "table3", Obj("BookTable3", book.transform, 0, -200).transform, "lockFrame", lockFrame,
            "dImage", Sprite("DetailImage", detail.transform), "dRank", Sprite("DetailRank", detail.transform),
            "dName", Label("DetailName", detail.transform), "dLabel", Label("DetailText", detail.transform),
            "dNameText", new[] { "シイタケ", "エノキ", "ベニテングタケ", "マイタケ", "ツキヨタケ", "マツタケ", "トリュフ", "ドクツルタケ" },
            "dText", Enumerable.Range(0, CharaCount).Select(i => "図鑑に登録されたギジンキノコ。").ToArray(),
            "talkCol", talkBtn.GetComponent<BoxCollider>(), "talkBtn", talkBtn,
            "talkSubNums", new[] { 1, 2, 3, 4, 5, 6, 7, 0 },
            "talkMain", Sprite("TalkMain", talk.transform), "talkSub", Sprite("TalkSub", talk.transform),
            "talkName", Label("TalkName", talk.transform), "talkMessage", Label("TalkMessage", talk.transform),
            "gray", new Color(0.5f, 0.5f, 0.5f));
    }

    static void BuildSetting(Setting setting, GameManager gm, DialogManager dm)
    {
        // The sound button holds both the on and off sprites as children, both handed to Setting.
        var sound = Button("Sound", setting.transform, setting.ChangeSound);
        Set(setting, "on", Sprite("SoundOn", sound.transform), "off", Sprite("SoundOff", sound.transform));
        // The help button always opens page "0". The dialog's own page buttons pass "0" to "3".
        Button("Help", setting.transform, () => dm.ShowHelpDialog("0"));
        Button("Terms", setting.transform, dm.ShowKiyakuDialog);
        Button("LegalNotice", setting.transform, dm.ShowSyouhouDialog);
        Button("Password", setting.transform, dm.ShowAikotobaDialog);
        Button("DataReset", setting.transform, gm.InitGameDataStart);
    }

    /// <summary>The dialog frame with its panels in DialogType order; returns the buttons others hold.</summary>
    static Dictionary<string, UIButton> BuildDialogs(DialogManager dm, GameManager gm, Fever fever)
    {
        // b collects every button made through Btn below, keyed by its name. A reused name would
        // replace the earlier entry.
        var b = new Dictionary<string, UIButton>();
        var t = dm.transform;
        var black = Obj("Black", t, active: false);
        var cutIn = Obj("CutIn", t);
        var frameObj = Obj("Frame", t, active: false);
        var frame = frameObj.AddComponent<UISprite>();
        var f = frameObj.transform;
        // Btn records each button in b as it creates it. Panel makes an inactive child of the
        // frame, so every dialog panel starts hidden and sits under the one Frame object.
        UIButton Btn(string n, Transform parent, System.Action a, bool active = true) { return b[n] = Button(n, parent, a, active); }
        Transform Panel(string n) { return Obj(n, f, active: false).transform; }

        var text = Panel("TextDialog");
        var tLabel = Label("TextLabel", text);
        Btn("TextOk", text, dm.SelectComfirm);
        var yesNo = Panel("YesNoDialog");
        var ynLabel = Label("YesNoLabel", yesNo);
        Btn("Yes", yesNo, dm.SelectOk);
        Btn("No", yesNo, dm.HideDialog);

        var setItemPanel = Panel("SetItemDialog");
        var setItem = setItemPanel.gameObject.AddComponent<dSetItem>();
        // kind selects the fertilizer row (1) or the spore row (2), and i the five buttons in it.
        // type and k are per-iteration copies. Without them the lambdas would read the loop
        // variables after the loops end (kind = 3, i = 6).
        for (int kind = 1; kind <= 2; kind++)
            for (int i = 1; i <= 5; i++)
            {
                string type = (i - 1).ToString();
                int k = kind;
                var btn = Btn("Item" + kind + "_" + i, setItemPanel, () => { if (k == 1) setItem.SelectItem1(type); else setItem.SelectItem2(type); });
                // Items 4 and 5 of each row start with their colliders disabled. Those four
                // buttons and colliders go to GameManager as iBtn/iCollider.
                if (i >= 4) btn.GetComponent<BoxCollider>().enabled = false;
            }
        Btn("SetItemOk", setItemPanel, setItem.OnDecide);
        Btn("SetItemClose", setItemPanel, dm.HideDialog);
        Set(setItem, "item1Icon", Sprite("SetFertilizer", setItemPanel), "item2Icon", Sprite("SetSpore", setItemPanel),
            "costLabel", Label("SetCost", setItemPanel));

        // The review panel gets no content but keeps its slot, so the panels that follow stay in
        // order.
        Panel("ReviewDialog");
        var help = Panel("HelpDialog");
        var hTitle = Label("HelpTitle", help);
        var hText = Label("HelpText", help);
        // Four page buttons, HelpPage1 to HelpPage4, pass page strings "0" to "3". These match the
        // four helpTitle and helpText entries given to the manager.
        for (int i = 0; i < 4; i++)
        {
            string page = i.ToString();
            Btn("HelpPage" + (i + 1), help, () => dm.ShowHelpDialog(page));
        }
        Btn("HelpClose", help, dm.HideDialog);

        var result = Panel("ResultDialog");
        var resultLabel = Label("ResultLabel", result);
        var totalLabel = Label("TotalLabel", result);
        Btn("ResultClose", result, dm.HideDialog);

        var anlockPanel = Panel("AnLockDialog");
        var anlock = anlockPanel.gameObject.AddComponent<dAnLock>();
        var aList = Obj("AnLockList", anlockPanel);
        var aIcons = Obj("AnLockIcons", aList.transform).transform;
        // Twelve icons, one for each non-placeholder unlock row in tableData.
        for (int i = 1; i <= 12; i++) Sprite("AnLockIcon" + i, aIcons, "anlock_icon", false);
        // The unlock dialog has three views: the list, the confirm view and the result view. Only
        // the list starts visible within the panel.
        var aConfirm = Obj("AnLockConfirm", anlockPanel, active: false);
        var aResult = Obj("AnLockResult", anlockPanel, active: false);
        var input = Add<UIInput>(Obj("SavingInput", aList.transform), "value", "0", "defaultText", "0");
        Btn("SavingSubmit", aList.transform, anlock.OnSubmit);
        Btn("AnLockClose", aList.transform, dm.HideDialog);
        var ok = Btn("SavingYes", aConfirm.transform, anlock.ShowResult).gameObject;
        // SavingBack starts inactive. It and SavingYes are the ok and ng objects handed to
        // dAnLock, which can switch them.
        var ng = Btn("SavingBack", aConfirm.transform, anlock.ShowAnLock, false).gameObject;
        Btn("SavingNo", aConfirm.transform, anlock.ShowAnLock);
        // Closing the result first returns the panel to its list view and then hides the dialog,
        // so the next opening starts on the list.
        Btn("AnLockResultClose", aResult.transform, () => { anlock.ShowAnLock(); dm.HideDialog(); });
        Set(anlock, "anlock", aList, "confirm", aConfirm, "result", aResult, "ok", ok, "ng", ng, "anlockIcon", aIcons,
            "name", Label("AnLockNames", aList.transform), "value", Label("AnLockValues", aList.transform),
            "conf", Label("SavingConfirmLabel", aConfirm.transform), "resultLabel", Label("SavingResultLabel", aResult.transform),
            "myInput", input, "anlockView", aList.AddComponent<UIScrollView>(), "resultView", aResult.AddComponent<UIScrollView>());

        var naviPanel = Panel("NaviDialog");
        Btn("NaviSaving", naviPanel, dm.ShowAnLockDialog);
        Btn("NaviSpeedPlant", naviPanel, gm.SpeedPlant);
        Btn("NaviClose", naviPanel, dm.HideDialog);

        var poisonPanel = Panel("PoisonDialog");
        Add<dPoison>(poisonPanel.gameObject, "detoxTime", Timer("DetoxTime", poisonPanel));
        Btn("PoisonHeal", poisonPanel, gm.useDetox);
        Btn("PoisonClose", poisonPanel, dm.HideDialog);

        var feverEnd = Panel("FeverEndDialog");
        // FeverNext ends the fever directly through Fever.FeverEnd rather than through the dialog
        // manager, and its GameObject becomes the manager's nextBtn.
        var nextBtn = Btn("FeverNext", feverEnd, fever.FeverEnd).gameObject;

        var kiyaku = Panel("TermsDialog");
        Label("TermsText", kiyaku, "利用規約\n本アプリのご利用にあたっては、本規約に同意いただいたものとみなします。");
        Btn("TermsClose", kiyaku, dm.HideDialog);
        var syouhou = Panel("LegalNoticeDialog");
        Label("LegalNoticeText", syouhou, "特定商取引法に基づく表記\n本アプリは無料でご利用いただけます。");
        Btn("LegalNoticeClose", syouhou, dm.HideDialog);

        var aikotobaPanel = Panel("AikotobaDialog");
        var aInput = Obj("AikotobaInputView", aikotobaPanel);
        var aOut = Obj("AikotobaResult", aikotobaPanel, active: false);
        var aikotoba = Add<dAikotoba>(aikotobaPanel.gameObject, "aikotoba", aInput, "result", aOut,
            "resultLabel", Label("AikotobaResultLabel", aOut.transform),
            "myInput", Add<UIInput>(Obj("AikotobaInput", aInput.transform), "defaultText", ""));
        Btn("AikotobaSubmit", aInput.transform, aikotoba.OnSubmit);
        Btn("AikotobaClose", aInput.transform, dm.HideDialog);
        Btn("AikotobaResultClose", aOut.transform, dm.HideDialog);

        // dWidth and dHeight hold one size per panel: the thirteen panels created above, each 560
        // × 600.
        Set(dm, "frame", frame, "frameObj", frameObj, "black", black, "frameTrs", f,
            "dWidth", Enumerable.Repeat(560, 13).ToArray(), "dHeight", Enumerable.Repeat(600, 13).ToArray(),
            "tLabel", tLabel, "ynLabel", ynLabel, "dsetItem", setItem,
            "helpTitle", new[] { "遊び方", "仕分け", "貯金", "アイテム" },
            "helpText", new[] { "土をタップして肥料とキノコ菌をセットし、育ったキノコをタップして収穫するのね。",
                "初めてのキノコは食用なら左、毒なら右にスワイプして仕分けるのね。",
                "ナビをタップして貯金すると、土やアイテムがアンロックされるのね。",
                "ショップでKPとアイテムを交換できるのね。" },
            "hTitleLabel", hTitle, "hTextLabel", hText, "resultLabel", resultLabel, "totalLabel", totalLabel,
            "dAnime", cutIn.AddComponent<Animation>(), "cutInChara", cutIn.AddComponent<UISprite>(), "nextBtn", nextBtn);
        return b;
    }
}
