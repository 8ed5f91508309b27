/*
 * Holds the game's shared state in one singleton scene object. Awake loads saved progress from
 * PlayerPrefs, and Start pushes it into the UI, timers and ads. After that, other components call
 * this object for coins, points, savings unlocks, items, shower charges, fever progress, sorting
 * boxes, backgrounds, tabs, camera paging and sound. Most mutators change a field, refresh its UI
 * widget and write the matching PlayerPrefs key in one step. Time spent paused is handled in two
 * halves: OnApplicationPause saves a timestamp, and RecalcTimers replays the elapsed seconds on
 * resume. OnJudge and OnFever enter the judge and fever scenes, and EndJudge and EndFever restore
 * the home background.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class GameManager : SingletonMonoBehaviourFast<GameManager>
{
    #region それ以外

    /// <summary>
    /// When set, Awake swaps in short growth-time tables, GetPlayerPrefs leaves tutorialFlag at its
    /// Inspector value, and Start goes straight to the enemy and navi setup.
    /// </summary>
    [SerializeField] private bool debugFlag;//各ステータスを減少させる
    /// <summary>
    /// Checked once at the top of Awake, before any save data is read.
    /// </summary>
    [SerializeField] private bool resetFlag;//PlayerPrefs初期化
    /// <summary>
    /// When set, OnApplicationPause returns before scheduling notifications or saving the shower
    /// and detox timestamps.
    /// </summary>
    [SerializeField] private bool notPushFlag;//アプリバックグラウンドにした時タイムスタンプを押さない
    /// <summary>
    /// Flipped by every ShowInterAd call outside the tutorial. The interstitial is shown only on
    /// calls where it is already true, so Home tab visits alternate between ad and no ad.
    /// </summary>
    [SerializeField] private bool adTiming;
    /// <summary>
    /// Game IDs passed to Advertisement.Initialize in Awake: the Android one on Android, the iOS
    /// one on every other platform.
    /// </summary>
    [SerializeField] private string UNITYADS_ANDROID;
    [SerializeField] private string UNITYADS_IOS;

    [SerializeField] private bool adFlag = true;
    /// <summary>
    /// Publisher, media and spot IDs for the IMobileSdkAdsUnityPlugin calls in Start. On
    /// non-Android platforms Start overwrites the media and spot fields with their _IOS
    /// counterparts before registering.
    /// </summary>
    [SerializeField] private string IMOBILE_PID = "YOUR_IMOBILE_PID";
    [SerializeField] private string IMOBILE_MID = "YOUR_IMOBILE_MID";
    [SerializeField] private string IMOBILE_MID_IOS = "YOUR_IMOBILE_MID_IOS";
    [SerializeField] private string IMOBILE_BANNER_SID = "YOUR_IMOBILE_BANNER_SID";
    [SerializeField] private string IMOBILE_BANNER_SID_IOS = "YOUR_IMOBILE_BANNER_SID_IOS";
    [SerializeField] private string IMOBILE_INTERSTITIAL_SID = "YOUR_IMOBILE_INTERSTITIAL_SID";
    [SerializeField] private string IMOBILE_INTERSTITIAL_SID_IOS = "YOUR_IMOBILE_INTERSTITIAL_SID_IOS";

    public float TopY;
    public float BottomY;
    public float LeftX;
    public float RightX;

    //ポップアップ引っかかり対策
    [SerializeField] private bool startFlag;
    #endregion

    #region PlayerPrefsで保存するステータス

    /// <summary>
    /// Set once the passphrase reward has been claimed and persisted as PrefsAikotoba, so
    /// ConfirmAikotoba pays out a single time.
    /// </summary>
    [SerializeField] private bool aikotobaFlag;
    /// <summary>
    /// Total deposited through SavingCoin; compared against the anLockItemData thresholds to unlock
    /// tiers.
    /// </summary>
    private int mySaving;
    private int myCoin;
    private int myPoint;
    /// <summary>
    /// Count of unlocked tiers. Entry anlockNum + 1 of anLockItemData is the next target, and
    /// unlocking tier n runs case n of AnLockedNumber, so entry 0 is never an unlock target.
    /// </summary>
    private int anlockNum;
    /// <summary>
    /// Compared by exact string equality in ConfirmAikotoba.
    /// </summary>
    [SerializeField] private string aikotoba = "kinoco";

    /// <summary>
    /// Kept between 0 and 3 by addSprinklerCount.
    /// </summary>
    [SerializeField] private int showerCount;//シャワーの回数
    /// <summary>
    /// Seconds left until the next charge; counted down once a second by showerRecoveryCount.
    /// </summary>
    [SerializeField] private int showerRTime;//シャワー回復時間

    #endregion

    #region 定数

    /// <summary>
    /// Passed unchanged to each Soil's OnShower.
    /// </summary>
    [SerializeField] private int showerSTime;//シャワー効果時間
    /// <summary>
    /// Starting value of feverCount and the denominator of the fever gauge fill.
    /// </summary>
    [SerializeField] private int feverCountFix;//フィーバー到達値
    /// <summary>
    /// Seconds one shower charge takes to recover.
    /// </summary>
    [SerializeField] private int showerTimeFix;//シャワー最大経過時間
    /// <summary>
    /// Length in seconds of the detox countdown that naviPoisonEnd starts when no detox time is
    /// left over.
    /// </summary>
    [SerializeField] private int detoxTimeFix;//毒抜き効果時間

    /// <summary>
    /// Indexed by item kind as used below: 0 single time-up, 1 all time-up, 2 single rank-up, 3 all
    /// rank-up, 4 detox. Each slot is saved under PrefsConsumeItem plus its index.
    /// </summary>
    [SerializeField] private int[] consumeItems;//消費アイテムの数
    [SerializeField] private int[] nonConsumeItems;//非消費アイテムの数

    #endregion

    #region リストやgetterで利用する変数

    /// <summary>
    /// Set by BookDetailBg and cleared by DefaultBg; while it is set, each On*Tab method returns at
    /// once.
    /// </summary>
    private bool notTab;// 余計なタブ動作をしない(あらかじめ用意)

    /// <summary>
    /// Loops over soils run in array order, so the first entry gets first claim on single-target
    /// items.
    /// </summary>
    [SerializeField] private Soil[] soils;//原木

    // アプリ外経過時間でスプリンクラーを適応するための切り出し
    [SerializeField] private Transform spMarks;
    /// <summary>
    /// Sprite flown onto the navi by poisonMushroomTweenMove during naviPoisonStart, and hidden
    /// again in naviPoisonEnd.
    /// </summary>
    [SerializeField] private Transform poisonMushroom;

    #region 表参照

    // キノコタイプ配列
    [SerializeField] private int[] normalTypes;
    /// <summary>
    /// Together with normalTypes, these hold the type numbers GetRandomMushRoomType picks from for
    /// ranks 0, 1 and 2.
    /// </summary>
    [SerializeField] private int[] rareTypes;
    [SerializeField] private int[] sRareTypes;

    // 毒キノコ配列
    [SerializeField] private bool[] poison;

    #endregion

    #region UI参照

    // フィーバーゲージ
    [SerializeField] private UISprite feverGauge;

    // 貯金額
    [SerializeField] private SavingNumber mySavingNum;
    // シャワー回復時間
    [SerializeField] private TimerNumber showerRNum;

    // 各情報数値
    [SerializeField] private Number myCoinNum;
    [SerializeField] private Number myPointNum;

    // フィーバー到達情報
    [SerializeField] private Number feverNumber;

    #endregion

    #endregion

    #region ステータス参照

    /// <summary>
    /// True until TutorialEnd saves PrefsTutorial as 1; while true, ShowInterAd and
    /// OnApplicationPause return early.
    /// </summary>
    public bool tutorialFlag;
    public bool poisonTutorialFlag;
    public bool feverTutorialFlag;
    public bool notTapFlag;
    public bool soundFlag;

    // 耐久力回復判定テーマ
    public bool naviPoisonCheck;
    /// <summary>
    /// True from naviPoisonStart until naviDetox completes. While true, addFeverCount stops
    /// lowering feverCount and showNaviDialog picks the poison dialog. naviPoisonCheck is set when
    /// the cure came due off the Home screen.
    /// </summary>
    public bool naviPoisonFlag;

    /// <summary>
    /// Mushroom type of the current judge, stored by OnJudge and read by the parameterless
    /// getConfirmPoison and GetMushRoomRank and by EndJudge.
    /// </summary>
    public int JudgeNumber;
    /// <summary>
    /// Remaining counted releases before fever; reaching 0 in setFeverNumber starts fever.
    /// </summary>
    public int feverCount;
    /// <summary>
    /// Releases announced with addReserveCount but not yet settled by addFeverCount. OnJudge waits
    /// for it to return to 0, and the fever and box-full checks use it as a look-ahead.
    /// </summary>
    public int reserve;

    /// <summary>
    /// Box capacities, reset to 15 in GetPlayerPrefs and raised by 15 each when tier 7 is applied.
    /// </summary>
    public int okMax;
    public int ngMax;
    /// <summary>
    /// Mirror the lengths of okBoxList and ngBoxList; updateBoxCount resyncs them after the lists
    /// are changed directly.
    /// </summary>
    public int okBoxCount;
    public int ngBoxCount;

    /// <summary>
    /// The ratio of eatCount to maxEatCount is reported by NaviGrowthPercent.
    /// </summary>
    [SerializeField] public int eatCount;
    [SerializeField] public int maxEatCount;
    /// <summary>
    /// Seconds of detox left; 0 means no detox is pending.
    /// </summary>
    public int detoxTime;

    #endregion

    #region 参照

    // UIスクリーン管理
    [SerializeField] private UIManager uiManager;
    // ホームタブ上部通貨
    [SerializeField] private Transform commonUI;

    // チュートリアル制御
    [SerializeField]
    public Tutorial tutorial;

    // 各タブ制御
    [SerializeField]
    private Tab tabs;

    [SerializeField]
    public Home home;

    public EffectManager effecManager;

    //　所持アイテム増減時に通知させる為　GameMageerで担うとします
    [SerializeField] private GameObject objManager;
    public DialogManager dManager;

    #region 背景参照

    // UIBg
    [SerializeField] private UISprite uiBg;

    // SpBg
    [SerializeField] private SpriteRenderer spBg;

    // SpBg内容候補
    [SerializeField] private Sprite defSP;
    /// <summary>
    /// JudgeBg picks judgeSP or feverSP, and DefaultBg restores defSP.
    /// </summary>
    [SerializeField] private Sprite judgeSP;
    [SerializeField] private Sprite feverSP;

    #endregion

    // ホーム背景テーブル参照
    [SerializeField] public GameObject tables;

    // ホーム背景テーブル上アクセサリー参照
    [SerializeField] public GameObject soilSPs;

    //ナビ参照
    [SerializeField] public Navi navi;

    // エネミー参照
    [SerializeField] public Enemy enemy;

    // MainCameraPosition参照
    [SerializeField] private Transform mainCam;

    /// <summary>
    /// Camera page: -1 left, 0 centre, 1 right. MoveLeft and MoveRight shift it 640 units a step,
    /// and it selects box tween paths and particle positions.
    /// </summary>
    [SerializeField] public int pageNum;

    /// <summary>
    /// Paging arrows; MoveReset shows each one only when its side is unlocked.
    /// </summary>
    [SerializeField] private GameObject ArrowL;
    [SerializeField] private GameObject ArrowR;

    // 広告表示フラグ
    [SerializeField] private GameObject adsBalloon;

    #region サウンド参照

    // サウンド制御
    [SerializeField] private AudioSource audioBGM;
    [SerializeField] private AudioSource audioSE;

    // サウンド一覧
    [SerializeField] private AudioClip[] aClipBGM;

    [SerializeField] private AudioClip badSE;
    [SerializeField] private AudioClip coinSE;
    [SerializeField] private AudioClip eatSE;
    [SerializeField] private AudioClip enemySE;
    [SerializeField] private AudioClip goodSE;
    [SerializeField] private AudioClip kekkaSE;
    [SerializeField] private AudioClip kinokoSE;
    [SerializeField] private AudioClip okSE;
    [SerializeField] private AudioClip siwakeSE;
    [SerializeField] private AudioClip sprinklerSE;

    //BGM種別
    public enum PlayAudio
    {
        /// <summary>
        /// The values double as indices into aClipBGM, so the clip array must be ordered game,
        /// siwake, fever, zukan; stop has no clip.
        /// </summary>
        game,
        siwake,
        fever,
        zukan,
        stop
    }

    /// <summary>
    /// Last track requested from ChangeBGM; a repeat request for the same value is ignored.
    /// </summary>
    [SerializeField] private PlayAudio playAudio;

    #endregion

    #endregion

    #region 図鑑画像制御

    // キャラNo数
    [SerializeField] private int maxCharaCount;

    // キャラ表示可・不可
    [SerializeField] private int[] ReleaseCharaNum;

    #endregion

    #region 各アイテム説明説明

    public int[] itemType1Value;

    public int[] itemType2Value;

    public string[] shopItemName;

    public int[] shopItemKP;

    #endregion

    #region 成長促進制御

    //キノコの成長時間(最大 : Max)
    public int[] growthTimeMax;
    //キノコの成長時間(最小 : Min)
    public int[] growthTimeMin;

    #region 毒抜きとシャワー　動作

    // 毒あさすん・毒きのこ共通
    public Vector3[] tweenMovePoison;

    // 毒なしきのこ
    public Vector3[] tweenMoveNonPoison;

    // 毒あさすん・毒きのこ共通
    public Vector3[] tweenMovePoisonL;

    // 毒なしきのこ
    public Vector3[] tweenMoveNonPoisonL;

    // 毒あさすん・毒きのこ共通
    public Vector3[] tweenMovePoisonR;

    // 毒なしきのこ
    public Vector3[] tweenMoveNonPoisonR;

    #endregion

    #endregion

    #region アンロック制御

    // アンロック数値確認用
    [SerializeField]
    public List<AnLockItemData> anLockItemData;

    // アンロック情報格納
    [SerializeField] private bool anlockLeft;
    /// <summary>
    /// Set when tiers 11 and 12 are applied; MoveReset and MoveRight read them for arrow
    /// visibility.
    /// </summary>
    [SerializeField] private bool anlockRight;
    /// <summary>
    /// Objects switched on by AnLockedNumber for tiers 3, 6, 11 and 12.
    /// </summary>
    [SerializeField] private GameObject anlockSoilObj2;
    [SerializeField] private GameObject anlockSoilObj3;
    [SerializeField] private GameObject anlockSoilLeft;
    [SerializeField] private GameObject anlockSoilRight;
    [SerializeField] private GameObject tableLeft;
    [SerializeField] private GameObject tableRight;
    [SerializeField] private GameObject anlockSoilBtn2;
    [SerializeField] private GameObject anlockSoilBtn3;
    [SerializeField] private GameObject anlockSoilBtnL;
    [SerializeField] private GameObject anlockSoilBtnR;
    // Collider解除用
    [SerializeField]
    private BoxCollider iCollider1_4;
    /// <summary>
    /// These colliders and buttons are enabled together when tier 4 is applied.
    /// </summary>
    [SerializeField]
    private BoxCollider iCollider1_5;
    [SerializeField]
    private BoxCollider iCollider2_4;
    [SerializeField]
    private BoxCollider iCollider2_5;
    [SerializeField]
    private UIButton iBtn1_4;
    [SerializeField]
    private UIButton iBtn1_5;
    [SerializeField]
    private UIButton iBtn2_4;
    [SerializeField]
    private UIButton iBtn2_5;

    #endregion

    //Tutorial時ボックスに送るため
    public List<int> okBoxList = new List<int>();
    /// <summary>
    /// Type numbers of the mushrooms in each box. Each add saves the whole list with PlayerPrefsX
    /// under PrefsOkBoxList or PrefsNgBoxList.
    /// </summary>
    public List<int> ngBoxList = new List<int>();

    [SerializeField]
    public Texture2D[] tex;
    [SerializeField]
    public Texture2D[] tex_lock;

    [HideInInspector]
    public string AndroidURL = "https://store.example/android";
    [HideInInspector]
    public string iPhoneURL = "https://store.example/ios";

    #region 初期化&ステータス設定

    /// <summary>
    /// The prefs must be read before the unlock loop. The loop needs the saved anlockNum, and tier
    /// 7 adds to the caps that GetPlayerPrefs resets to 15.
    /// </summary>
    protected override void Awake()
    {
        Debug.Log("GameManager : Awake");

        // PlayerPrefs初期化
        if (resetFlag)
            PlayerPrefs.DeleteAll();

        // 広告初期化
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;

            if (Application.platform == RuntimePlatform.Android)
            {
                Advertisement.Initialize(UNITYADS_ANDROID, false);
            }
            else
            {
                Advertisement.Initialize(UNITYADS_IOS, false);
            }
        }
        else
        {
            Debug.Log("Platform not supported");
        }

        // Short growth-time tables for debugging, one entry for each index 0 to 2.
        if (debugFlag)
        {
            growthTimeMax = new int[3] { 60, 120, 300 };
            growthTimeMin = new int[3] { 45, 60, 150 };
        }

        //PlayerPrefs値読み
        GetPlayerPrefs();

        // ロック解除反映（セーブなし）
        // アイテム付与以外のみ反映
        for (int i = 1; i <= anlockNum; i++)
        {
            // Tiers 1, 2, 5, 8, 9 and 10 only grant items, which are already in the saved item
            // totals, so replaying them would grant them again. The other tiers change scene
            // objects or box caps, which are not saved and must be reapplied at each launch.
            // Example: anlockNum 7 reapplies tiers 3, 4, 6 and 7.
            if (i == 1 || i == 2 || i == 5 || i ==8 || i == 9 || i == 10)
                continue;

            Debug.Log("AnLocked : " + i);
            AnLockedNumber(i);
        }

        // ターゲット60fps
        Application.targetFrameRate = 60;

        // DOTween初期化
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    // 起動時
    void Start()
    {
        Debug.Log("GameManager : Start");
        // Set before RecalcTimers below, which returns early while this is false.
        startFlag = true;

        if (soundFlag)
        {
            SoundON();
        }
        else
        {
            SoundOFF();
        }

        // BGM再生
        ChangeBGM(PlayAudio.game, true);

        #region ステータス反映

        // 貯金&コイン&ポイント反映
        confirmSaving();
        confirmCoin();
        confirmPoint();

        // フィーバーゲージ反映
        setFeverNumber();

        // シャワー回復残測定＋シャワーゲージ反映
        RecalcTimers();
        confirmSprinklerCount();

        // キノコ送り動作位置取得
        Vector3 nonPoisonPosition = transform.FindChild("UI Root/MainCamera/UI/TabUIs/Home/Anchor(Bottom)/HomeButtons/BoxButton1").position;
        Vector3 poisonPosition = transform.FindChild("UI Root/MainCamera/UI/TabUIs/Home/Anchor(Bottom)/HomeButtons/BoxButton2").position;
        tweenMoveNonPoison[1] = nonPoisonPosition;
        tweenMovePoison[1] = poisonPosition;
        tweenMoveNonPoisonL[1] += nonPoisonPosition;
        tweenMovePoisonL[1] += poisonPosition;
        tweenMoveNonPoisonR[1] += nonPoisonPosition;
        tweenMovePoisonR[1] += poisonPosition;
        // キノコ送り動作位置初期化
        MoveReset();

        #endregion

        #region チュートリアル制御

        // Debug and normal starts run the same steps; only a pending tutorial blocks taps and
        // hands control to Tutorial.
        if (debugFlag)
        {
            notTapFlag = false;

            home.startCallEnemy();
            navi.OnSit(Vector3.zero, true);
        }
        else if (tutorialFlag)
        {
            notTapFlag = true;
            tutorial.TutorialStart();
            GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.EVENT);
            GoogleAnalytics.Client.SetEventCategory("Tutorial");
            GoogleAnalytics.Client.SetEventAction("Start");
            GoogleAnalytics.Client.Send();
        }
        else
        {
            notTapFlag = false;

            home.startCallEnemy();
            navi.OnSit(Vector3.zero, true);
        }
        #endregion

        // iOSではiOS用のIDを使う
        if (Application.platform != RuntimePlatform.Android)
        {
            IMOBILE_MID = IMOBILE_MID_IOS;
            IMOBILE_BANNER_SID = IMOBILE_BANNER_SID_IOS;
            IMOBILE_INTERSTITIAL_SID = IMOBILE_INTERSTITIAL_SID_IOS;
        }

        // イモビ表示
        IMobileSdkAdsUnityPlugin.registerInline( IMOBILE_PID, IMOBILE_MID, IMOBILE_BANNER_SID );
        IMobileSdkAdsUnityPlugin.start( IMOBILE_BANNER_SID );
        IMobileSdkAdsUnityPlugin.show( IMOBILE_BANNER_SID, IMobileSdkAdsUnityPlugin.AdType.RECTANGLE, IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER, IMobileSdkAdsUnityPlugin.AdValignPosition.TOP, true );

        // インターステーシャル広告初期化
        IMobileSdkAdsUnityPlugin.registerFullScreen( IMOBILE_PID, IMOBILE_MID, IMOBILE_INTERSTITIAL_SID );
        IMobileSdkAdsUnityPlugin.addObserver( gameObject.name );
        IMobileSdkAdsUnityPlugin.start( IMOBILE_INTERSTITIAL_SID );

        Debug.Log("GameManager : Start");

        GoogleAnalytics.StartTracking();
    }

    // インター広告表示
    public void ShowInterAd()
    {
        // Returns during the tutorial without flipping adTiming. Example: with adTiming false, the
        // first call shows nothing and sets it true; the second call shows the ad and sets it
        // false.
        if (tutorialFlag) return;

        if (adTiming)
            IMobileSdkAdsUnityPlugin.show( IMOBILE_INTERSTITIAL_SID );

        adTiming = !adTiming;
    }

    // インター広告が閉じられた
    private void imobileSdkAdsSpotDidClose( string spotId ) {
    
    }

    /// <summary>
    /// Persists PrefsTutorial so the next launch skips the tutorial, pays the reward and refills
    /// the shower charges to 3.
    /// </summary>
    public void TutorialEnd()
    {
        tutorialFlag = false;
        notTapFlag = false;

        home.startCallEnemy();
        navi.OnSit(Vector3.zero, true);
        
        PlayerPrefs.SetInt("PrefsTutorial", 1);
        PlayerPrefs.Save();

        //チュートリアル終了報酬
        addCoin(1000);
        addPoint(500);

        showerRecovery();

        GoogleAnalytics.Client.CreateHit(GoogleAnalyticsHitType.EVENT);
        GoogleAnalytics.Client.SetEventCategory("Tutorial");
        GoogleAnalytics.Client.SetEventAction("End");
        GoogleAnalytics.Client.Send();
    }

    public void FeverTutorialEnd()
    {
        feverTutorialFlag = false;
        PlayerPrefs.SetInt("PrefsFeverTutorial", 1);
        PlayerPrefs.Save();
    }

    public bool CheckPoisonTutorial()
    {
        // True only while the poison tutorial is pending and the NG box holds at least one
        // mushroom.
        return poisonTutorialFlag && ngBoxCount > 0;
    }

    public void PoisonTutorialEnd()
    {
        home.startCallEnemy();
        home.poisonTstartFlag = false;
        home.tutorialFlag = false;
        poisonTutorialFlag = false;
    }

    //各ステータスセット
    private void GetPlayerPrefs()
    {

        if (!debugFlag)
        {
            //チュートリアルフラグ
            tutorialFlag = PlayerPrefs.GetInt("PrefsTutorial", 0) == 0;

            //毒きのこ説明チュートリアルフラグ
            poisonTutorialFlag = PlayerPrefs.GetInt("PrefsPoisonTutorial", 0) == 0;

            //フィーバーチュートリアルフラグ
            feverTutorialFlag = PlayerPrefs.GetInt("PrefsFeverTutorial", 0) == 0;

            // An unfinished tutorial wipes all saved data, so the reads below return their
            // defaults and the tutorial restarts from default values.
            if (tutorialFlag)
                PlayerPrefs.DeleteAll();
        }
        else
        {
            // In debug mode tutorialFlag keeps its Inspector value and nothing is wiped.
            poisonTutorialFlag = PlayerPrefs.GetInt("PrefsPoisonTutorial", 0) == 0;
            feverTutorialFlag = PlayerPrefs.GetInt("PrefsFeverTutorial", 0) == 0;
        }

        //音楽再生フラグ
        soundFlag = PlayerPrefs.GetInt("PrefsSound", 1) == 1;

        //メッセージフラグ
        aikotobaFlag = PlayerPrefs.GetInt("PrefsAikotoba", 0) == 1;

        //現在のコイン
        myCoin = PlayerPrefs.GetInt("PrefsCoin", 0);

        //現在のポイント
        myPoint = PlayerPrefs.GetInt("PrefsPoint", 0);

        //現在の貯金
        mySaving = PlayerPrefs.GetInt("PrefsSaving", 0);

        //現在のアンロック数
        anlockNum = PlayerPrefs.GetInt("PrefsAnLock", 0);

        //フィーバー到達まで
        feverCount = PlayerPrefs.GetInt("PrefsFeverCount", feverCountFix);

        //シャワー回数(0～3)
        showerCount = PlayerPrefs.GetInt("PrefsSprinklerCount", 3);

        //現在のナビ成長数
        eatCount = PlayerPrefs.GetInt("PrefsNaviEatCount", 0);

        //現在のナビ耐久力回復数
        detoxTime = PlayerPrefs.GetInt("PrefsNaviDetoxTime", 0);

        //シャワー回復現在時間
        showerRTime = PlayerPrefs.GetInt("PrefsShowerRTime", showerTimeFix);

        // 現在の獲得きのこ・しんいり＝残りBOX処理
        okBoxList = new List<int>(PlayerPrefsX.GetIntArray("PrefsOkBoxList", 0, 0));
        ngBoxList = new List<int>(PlayerPrefsX.GetIntArray("PrefsNgBoxList", 0, 0));
        okBoxCount = okBoxList.Count;
        ngBoxCount = ngBoxList.Count;
        okMax = 15;
        ngMax = 15;

        //各アイテム所持数
        for (int i = 0; i < consumeItems.Length; i++)
        {
            // Array sizes come from the Inspector and decide how many keys are read;
            // ReleaseCharaNum must be at least maxCharaCount long.
            consumeItems[i] = PlayerPrefs.GetInt("PrefsConsumeItem" + i);
        }
        for (int i = 0; i < nonConsumeItems.Length; i++)
        {
            nonConsumeItems[i] = PlayerPrefs.GetInt("PrefsNonConsumeItem" + i, 0);
        }

        //キャラ出現数
        for (int i = 0; i < maxCharaCount; i++)
        {
            ReleaseCharaNum[i] = PlayerPrefs.GetInt("PrefsReleaseCharaCount" + i, 0);
        }

    }

    #endregion

    #region 金操作

    //ドロップ付与場所
    public Vector3 myCoinPosition()
    {
        return myCoinNum.transform.position;
    }

    //エネミー撃破
    public void BeatOffEnemy(bool size)
    {
        //アイテムのドロップ率変更の名残(大きさで判定していたころ)
        if (size)
        {
            //大
            addPoint(10);
        }
        else
        {
            //小
            addPoint(5);
        }
        
        // Queues the next enemy after paying 10 points for a large one or 5 for a small one.
        home.startCallEnemy();
    }

    //コイン確認
    public bool useConfirmCoin(int coin, bool use)
    {
        //コイン確認
        if (myCoin < Mathf.Abs(coin))
        {
            return false;
        }
        
        // The check uses the magnitude, but the amount is added with its sign, so spending passes
        // a negative value. Example: myCoin 250 with coin -300 returns false; coin -200 with use
        // true leaves 50. With use false it only reports whether the amount is affordable.
        if(use) addCoin(coin);

        return true;
    }

    //コイン増減
    public void addCoin(int coin)
    {
        // Refreshes the counter and writes PrefsCoin but does not call PlayerPrefs.Save; a later
        // Save call writes it to disk.
        myCoin = myCoin + coin;
        //HomeBottomのコインを確認
        confirmCoin();

        //PlayerPrefSave
        PlayerPrefs.SetInt("PrefsCoin", myCoin);
    }

    //HomeBottomのコインを確認
    private void confirmCoin()
    {
        myCoinNum.setNumber(myCoin);
    }

    //貯金の現在の額を返す
    public int getSavingCoin()
    {
        return mySaving;
    }

    // 貯金増
    public string[] SavingCoin(int coin)
    {
        // Moves coin from the wallet into savings and saves at once. It then runs confirmAnLocked,
        // so one deposit can unlock several tiers, and returns those tiers' names, or an empty
        // array if none unlocked.
        addCoin(-coin);
        mySaving = mySaving + coin;
        PlayerPrefs.SetInt("PrefsSaving", mySaving);
        PlayerPrefs.Save();

        confirmSaving();

        return confirmAnLocked();
    }

    //HomeBottomの貯金額を確認
    private void confirmSaving()
    {
        mySavingNum.setNumber(mySaving);
    }

    #endregion

    #region ポイント操作

    // ポイント増減
    public bool usePoint(int point)
    {
        //ポイント確認
        if (myPoint < Mathf.Abs(point))
        {
            return false;
        }

        //ドロップポイントに対して減るようにしている(バグ対策)
        addPoint(point);
        return true;
    }

    public void addPoint(int point)
    {
        // Like addCoin, it writes PrefsPoint without calling Save.
        myPoint = myPoint + point;
        //HomeBottomのポイントを確認
        confirmPoint();

        //PlayerPrefSave
        PlayerPrefs.SetInt("PrefsPoint", myPoint);
    }

    //HomeBottomのポイントを確認
    private void confirmPoint()
    {
        myPointNum.setNumber(myPoint);
    }

    #endregion

    #region アンロック制御

    public int getAnLockNumber()
    {
        return anlockNum;
    }

    public string getNextLockItemName()
    {
        Debug.Log("getNextLockItemName");
        // Returns the next tier's name, or an empty string once the last entry has been reached.
        if (anlockNum < anLockItemData.Count - 1)
        {
            return anLockItemData[anlockNum + 1].anlockName;
        }

        return string.Empty;
    }

    public string getNextLockItemDiffValue()
    {
        Debug.Log("getNextLockItemDiffValue");
        // Savings still needed for the next tier. Example: a next threshold of 5000 with 3200
        // saved gives "1800". After the last tier it returns the infinity sign.
        if (anlockNum < anLockItemData.Count - 1)
        {
            return (anLockItemData[anlockNum + 1].anlockValue - mySaving).ToString();
        }

        return "∞";
    }

    // アンロック処理
    private string[] confirmAnLocked()
    {
        List<string> anLockedList = new List<string>();
        // Each pass advances anlockNum through OnAnLocked, so the loop can unlock several tiers in
        // a row. Example: anlockNum 2, savings 6500, thresholds 3000, 6000 and 9000 at entries 3,
        // 4 and 5. Tiers 3 and 4 unlock, and the list holds their two names.
        while (anlockNum < anLockItemData.Count - 1 && mySaving >= anLockItemData[anlockNum + 1].anlockValue) {
            Debug.Log("AnLocked : " + anLockItemData[anlockNum + 1].anlockName);
            anLockedList.Add(anLockItemData[anlockNum + 1].anlockName);

            OnAnLocked();
        }
        return anLockedList.ToArray();
    }

    private void OnAnLocked()
    {
        // アンロック条件に選択があるため固定枠は廃止し変数で対応
        if (anlockNum > anLockItemData.Count - 1)
            return;

        // anlockNum is incremented and saved before the tier is applied, so the saved count
        // already includes it.
        anlockNum++;
        PlayerPrefs.SetInt("PrefsAnLock", anlockNum);
        PlayerPrefs.Save();

        Debug.Log("OnAnLocked : " + anlockNum);
        AnLockedNumber(anlockNum);
    }

    private void AnLockedNumber(int number)
    {
        // Numbers outside 1 to 12 do nothing. The item-granting tiers also refresh the Home badge.
        switch (number)
        {
            case 1:
                //成長促進アイテム増
                addItem(0, 1);
                home.ChangeBadgeNumber();
                break;
            case 2:
                //ランクアップアイテム増
                addItem(2, 1);
                home.ChangeBadgeNumber();
                break;
            case 3:
                anlockSoilBtn2.SetActive(true);
                anlockSoilObj2.SetActive(true);
                break;
            case 4:
                //草(収穫4)解放
                iCollider1_4.enabled = true;
                iCollider2_4.enabled = true;

                iBtn1_4.OnEnabled();
                iBtn2_4.OnEnabled();
                break;
            case 5:
                //毒抜きアイテム増
                addItem(4, 1);
                home.ChangeBadgeNumber();
                break;
            case 6:
                anlockSoilBtn3.SetActive(true);
                anlockSoilObj3.SetActive(true);
                break;
            case 7:
                //ボックスMax増
                okMax += 15;
                ngMax += 15;
                home.ChangeBoxMaxNumbers();
                break;
            case 8:
                //全体成長促進
                addItem(1, 1);
                home.ChangeBadgeNumber();
                break;
            case 9:
                //全体ランクアップ
                addItem(3, 1);
                home.ChangeBadgeNumber();
                break;
            case 10:
                //全アイテム増
                addItem(0, 1);
                addItem(1, 1);
                addItem(2, 1);
                addItem(3, 1);
                addItem(4, 1);
                home.ChangeBadgeNumber();
                break;
            case 11:
                // Opening a side page shows its arrow, table, soil and soil button.
                anlockLeft = true;
                ArrowL.SetActive(true);
                tableLeft.SetActive(true);

                anlockSoilBtnL.SetActive(true);
                anlockSoilLeft.SetActive(true);
                break;
            case 12:
                anlockRight = true;
                ArrowR.SetActive(true);
                tableRight.SetActive(true);

                anlockSoilBtnR.SetActive(true);
                anlockSoilRight.SetActive(true);
                break;
        }
    }

    #endregion

    #region 毒きのこ依頼(in ナビ)

    // ナビダイアログ表示分け
    public void showNaviDialog()
    {
        // Picks the poison dialog while detox is pending.
        if (naviPoisonFlag)
        {
            dManager.ShowNaviPoisonDialog();
        }
        else
        {
            dManager.ShowNaviDialog();
        }
    }

    //毒きのこ毒抜き
    public void naviPoisonStart(int count)
    {
        // Takes the new growth count from the caller, returns the camera to the centre page, seats
        // the navi and blocks taps. The poison mushroom then flies in, and naviPoisonEnd runs when
        // its tween completes.
        eatCount = count;
        MoveReset();
        home.HideBoxSell();
        navi.OnSit(Vector3.zero, true);
        notTapFlag = true;

        naviPoisonFlag = true;
        poisonMushroom.localPositionY(225f);
        poisonMushroom.gameObject.SetActive(true);
        poisonMushroomTweenMove();
        PlayerPrefs.SetInt("PrefsNaviEatCount", eatCount);
    }

    private void naviPoisonEnd()
    {
        notTapFlag = false;
        poisonMushroom.gameObject.SetActive(false);
        poisonMushroom.setScaleXY(1f);
        navi.OnDown();

        effecManager.PoisonParticle(navi.transform.position);

        // Reached both from the tween and from RecalcTimers on resume. A fresh detox starts at
        // detoxTimeFix seconds; a remaining detoxTime above 0 is kept, so a resume continues the
        // old countdown.
        if (detoxTime <= 0)
            detoxTime = detoxTimeFix;

        if (poisonTutorialFlag)
        {
            tutorial.EatAnimationEnd();
        }

        // The IsInvoking guard keeps a second call from starting a parallel countdown that would
        // drain detoxTime twice as fast.
        if (!IsInvoking("naviDetoxCount"))
            InvokeRepeating("naviDetoxCount", 1f, 1f);
    }

    private void naviDetoxCount()
    {
        // Runs once a second; at 0 it cancels itself and attempts the cure.
        detoxTime--;

        if (detoxTime <= 0)
        {
            CancelInvoke("naviDetoxCount");
            naviDetox();
        }
    }

    public void naviDetox()
    {
        // The cure takes effect only while Home is active; otherwise naviPoisonCheck is set and
        // naviPoisonFlag is left unchanged.
        if (home.gameObject.activeSelf)
        {
            navi.OnCure();
            naviPoisonFlag = false;
            naviPoisonCheck = false;

            // 毒抜き完了
            detoxTime = 0;
            CancelInvoke("naviDetoxCount");

            PlayerPrefs.SetInt("PrefsNaviDetoxTime", 0);
        }
        else
        {
            naviPoisonCheck = true;
        }
    }

    public void poisonMushroomTweenMove()
    {
        // Two 0.65 s moves, first up to y 0.5 and then to the origin, with InQuint applied to the
        // sequence. Join attaches the shrink to the start of the last appended move, so with its
        // 0.25 s delay the scale to 0.2 runs from 0.9 s to 1.4 s. OnComplete fires naviPoisonEnd
        // at the end of the sequence.
        Sequence sequence = DOTween.Sequence().OnComplete(naviPoisonEnd);
        sequence.Append(poisonMushroom.DOMove(new Vector3(0f, 0.5f, 0f), 0.65f));
        sequence.Append(poisonMushroom.DOMove(Vector3.zero, 0.65f));
        sequence.SetEase(Ease.InQuint);
        sequence.Join(poisonMushroom.DOScale(0.2f, 0.50f).SetDelay(0.25f).SetEase(Ease.Linear));
        sequence.Play();
    }

    public float NaviGrowthPercent()
    {
        // Example: eatCount 3 of maxEatCount 12 gives 25. A maxEatCount of 0 makes the float
        // division yield infinity or NaN rather than throwing.
        return (float)eatCount / maxEatCount * 100f;
    }

    #endregion

    #region 各種アイテム制御

    public void addItem(int number, int count)
    {
        // A negative count consumes items. The slot's key is written without saving, and number
        // must be a valid index into consumeItems.
        consumeItems[number] = consumeItems[number] + count;
        PlayerPrefs.SetInt("PrefsConsumeItem" + number, consumeItems[number]);
    }

    public int getItemCount(int number)
    {
        return consumeItems[number];
    }

    // ランクアップ関連アイテム処理
    public void useRankUP()
    {
        // Each use method opens a dialog only when an item is held, and hands the dialog the
        // matching private method as its action.
        if (getItemCount(2) > 0)
        {
            //リスト表示
            dManager.ShowRankUPItemDialog(RankUPItem);
        }
        else
        {
            Debug.Log("not useRankUP");
            dManager.ShowUseItemFailedDialog();
        }
    }

    public void useALLRankUP()
    {
        if (getItemCount(3) > 0)
        {
            //リスト表示
            dManager.ShowALLRankUPItemDialog(ALLRankUPItem);
        }
        else
        {
            Debug.Log("not useALLRankUP");
            dManager.ShowUseItemFailedDialog();
        }
    }

    //時間短縮関連アイテム処理
    public void useTime()
    {
        if (getItemCount(0) > 0)
        {
            //時間表示
            dManager.ShowTimeUPItemDialog(TimeItem);
        }
        else
        {
            Debug.Log("not useTime");
            dManager.ShowUseItemFailedDialog();
        }
    }
    
    public void useALLTime()
    {
        if (getItemCount(1) > 0)
        {
            //時間表示
            dManager.ShowALLTimeUPItemDialog(ALLTimeItem);
        }
        else
        {
            Debug.Log("not useALLTime");
            dManager.ShowUseItemFailedDialog();
        }
    }

    //解毒関連アイテム処理
    public void useDetox()
    {
        if (getItemCount(4) > 0)
        {
            dManager.ShowDetoxItemDialog(DetoxItem);
        }
        else
        {
            Debug.Log("not useDetox");
            dManager.ShowUseItemFailedDialog();
        }
    }

    #region 各種アイテムメソッド

    // 単体ランクアップ
    private void RankUPItem()
    {
        // Offers the rank-up to soils in order and consumes one item at the first soil whose
        // OnRankUP returns true; if none accepts, nothing is consumed.
        foreach (Soil soil in soils)
        {
            if (soil.OnRankUP())
            {
                addItem(2, -1);

                //アイテム数減少
                home.ChangeBadgeNumber();
                break;
            }
        }
    }

    // 全体ランクアップ
    private void ALLRankUPItem()
    {
        // Offers the rank-up to every soil and consumes a single item if at least one accepted.
        int count = 0;

        foreach (Soil soil in soils)
        {
            if (soil.OnRankUP())
            {
                count++;
            }
        }

        if (count > 0)
        {
            addItem(3, -1);

            //アイテム数減少
            home.ChangeBadgeNumber();
        }
    }

    // 単体時間減少
    private void TimeItem()
    {
        // Consumes one item at the first soil whose OnTimeUP returns true; if none accepts,
        // nothing is consumed.
        foreach (Soil soil in soils)
        {
            if (soil.OnTimeUP())
            {
                addItem(0, -1);

                //アイテム数減少
                home.ChangeBadgeNumber();
                break;
            }
        }
    }

    // 全体時間減少
    private void ALLTimeItem()
    {
        // Offers the time-up to every soil and consumes a single item if at least one accepted.
        int count = 0;

        foreach (Soil soil in soils)
        {
            if (soil.OnTimeUP())
            {
                count++;
            }
        }

        if (count > 0)
        {
            addItem(1, -1);

            //アイテム数減少
            home.ChangeBadgeNumber();
        }
    }

    // 解毒処理
    private void DetoxItem()
    {
        // Does nothing, and consumes nothing, unless detox is pending.
        if (naviPoisonFlag)
        {
            naviDetox();
            addItem(4, -1);
            
            //アイテム数減少
            home.ChangeBadgeNumber();
        }
    }
    #endregion

    #endregion

    #region イベントアイテム制御

    public void SpeedPlant()
    {
        // Runs as a coroutine so each soil is set up in its own frame; the dialog closes after the
        // last one.
        StartCoroutine(OnPlant());
    }

    private IEnumerator OnPlant()
    {
        //植える
        foreach (Soil ss in soils)
        {
            ss.SameOneSetItem();
            yield return new WaitForEndOfFrame();
        }

        dManager.HideDialog();
    }

    public void VanishSoilState()
    {
        foreach (Soil soil in soils)
        {
            soil.VanishState();
        }
    }
    #endregion

    #region シャワー制御

    public void useShower()
    {
        // Ignored off the Home screen or while the sell view is open.
        if (!home.gameObject.activeSelf)
        {
            return;
        }

        // 売却表示中は使わない
        if (home.checkSellActive())
        {
            return;
        }

        //残数がないかを確認
        if (showerCount == 0 && Advertisement.isReady())
        {
            // With no charges left, a ready rewarded ad is offered instead; without one, the tap
            // does nothing.
            dManager.ShowShowerNotEnoughCountDialog(ShowUnityAds);
            return;
        }
        else if (showerCount == 0)
        {
            return;
        }

        //回復を開始してないならば開始
        if (!IsInvoking("showerRecoveryCount"))
        {
            // The countdown restarts from a full period only when it is not already running, so
            // spending a second charge does not reset the first charge's progress.
            showerRecoveryCountInit();
        }

        //スプリンクラーを減らす
        addSprinklerCount(-1);

        //SE再生
        SprinklerSE();

        //一括効果
        foreach (Soil soil in soils)
        {
            soil.OnShower(showerSTime);
        }

        //演出
        effecManager.ShowerParticle(pageNum);
    }

    //広告再生
    public void ShowUnityAds()
    {
        ShowOptions options = new ShowOptions();
        options.pause = true;
        // The game pauses while the ad plays, and the outcome is reported to ResultUnityAds.
        options.resultCallback = ResultUnityAds;

        Advertisement.Show(null, options);
    }


    public void ResultUnityAds(ShowResult res)
    {
        // Only a finished view refills all charges; failed and skipped views change nothing.
        switch (res)
        {
            case ShowResult.Finished:
                //成功
                showerRecovery();
                break;
            case ShowResult.Failed:
                //失敗

                break;
            case ShowResult.Skipped:
                break;
        }
    }

    // 少し複雑＋機能増量の為必須処理
    // シャワー回復タイマー
    private void showerRecoveryCountInit()
    {
        // Resets the countdown to a full period and ticks once a second, starting one second from
        // now.
        showerRTime = showerTimeFix;
        InvokeRepeating("showerRecoveryCount", 1f, 1f);
    }

    private void showerRecoveryCount()
    {
        //回復を表示
        showerRNum.setNumber(--showerRTime);

        //0以下ならば１回復
        if (showerRTime <= 0)
        {
            addSprinklerCount(1);

            //Max値に到達時は測定終了
            if (showerCount >= 3)
            {
                CancelInvoke("showerRecoveryCount");
            }
            //リセット
            else
            {
                showerRTime = showerTimeFix;
            }
        }
    }

    // 全体回復
    private void showerRecovery()
    {
        //一括加算
        addSprinklerCount(3);
        // Clamping turns +3 into a full refill from any count, and the timer stops because nothing
        // is left to recover.
        CancelInvoke("showerRecoveryCount");
    }

    // シャワー加算
    private void addSprinklerCount(int add)
    {
        //最大:3,最小:0に設定
        showerCount = Mathf.Clamp(showerCount + add, 0, 3);
        // Example: 2 + 3 clamps to 3, and 0 - 1 clamps to 0. The key is written but not saved
        // here.
        PlayerPrefs.SetInt("PrefsSprinklerCount", showerCount);

        //最大時は回復時間表示を消す
        if (showerCount >= 3)
        {
            showerRNum.setNumber(0);
        }
        confirmSprinklerCount();
    }

    // シャワー表示
    private void confirmSprinklerCount()
    {
        // Turns on the first showerCount child marks in hierarchy order and the rest off; with 2
        // charges and 3 marks, the first two show. It also refreshes the ad balloon, which depends
        // on the count reaching 0.
        int confirmNumber = 0;
        foreach (Transform spMark in spMarks)
        {
            if (showerCount > confirmNumber++)
            {
                spMark.gameObject.SetActive(true);
            }
            else
            {
                spMark.gameObject.SetActive(false);
            }
        }
        CheckUnityAds();
    }
    #endregion

    #region キャラクター表示制御

    // アンロック情報確認
    public int[] getAnlockCharaList()
    {
        // Collects the indices 0 to maxCharaCount - 1 whose release count is above 0.
        List<int> anLockList = new List<int>();
        //最大値の数だけ繰り返す
        for (int i = 0; i < maxCharaCount; i++)
        {

            if (anlockConfirmChara(i))
                anLockList.Add(i);
        }
        return anLockList.ToArray();
    }

    public bool anlockConfirmChara(int charaNum)
    {
        //出現頻度が0じゃない時確認OKにする
        return ReleaseCharaNum[charaNum] > 0;
    }

    // 最初のアンロック
    public bool getFistRelaseChara(int charaNum)
    {
        // True when the type has not been released yet, so checking it before addRelaseCharaCount
        // tells whether this release is the first.
        return ReleaseCharaNum[charaNum] == 0;
    }

    // アンロック回数
    public int getRelaseCharaCount(int charaNum)
    {
        return ReleaseCharaNum[charaNum];
    }

    // きのこ毒情報
    public bool getConfirmPoison(int num)
    {
        return poison[num];
    }

    public bool getConfirmPoison()
    {
        // Uses the type stored by OnJudge.
        return poison[JudgeNumber];
    }

    // きのこ移動先候補
    public Vector3[] getMovePosition(int num)
    {
        //毒きのこ可能規則をチェック
        if (poison[num])
        {
            // The path depends on the poison flag and the camera page; any page other than -1 or 1
            // gets the centre path. The stored arrays themselves are returned, so changing the
            // result changes the stored path.
            switch (pageNum)
            {
                case 0:
                    return tweenMovePoison;
                case -1:
                    return tweenMovePoisonL;
                case 1:
                    return tweenMovePoisonR;
                default: 
                    return tweenMovePoison;
            }
        }
        else
        {
            switch (pageNum)
            {
                case 0:
                    return tweenMoveNonPoison;
                case -1:
                    return tweenMoveNonPoisonL;
                case 1:
                    return tweenMoveNonPoisonR;
                default:
                    return tweenMoveNonPoison;
            }
        }
    }

    //キャラ表示回数
    public void addRelaseCharaCount(int charaNum, bool judge)
    {
        // A judge of false marks a release that counts toward fever and settles one reserve; true,
        // as EndJudge passes, skips that step. The mushroom is then boxed by its poison flag, and
        // its release count is incremented and written.
        if (!judge)
        {
            addFeverCount();
        }

        JudgeOkNg(charaNum);

        ReleaseCharaNum[charaNum] = ReleaseCharaNum[charaNum] + 1;
        PlayerPrefs.SetInt("PrefsReleaseCharaCount" + charaNum, ReleaseCharaNum[charaNum]);
    }
    #endregion

    #region フィーバー制御

    //フィーバー発生判定チケット確認
    public bool confirmNextFever()
    {
        // Looks ahead by the pending reserve. Example: feverCount 2 with reserve 2 already returns
        // true.
        return feverCount - reserve <= 0;
    }

    //フィーバー発生判定チケット加算
    public void addReserveCount()
    {
        reserve++;
    }

    // フィーバー残り回数確認
    public void addFeverCount()
    {
        // Each call settles one reserve, but feverCount stays put while detox is pending.
        reserve--;

        #region ナビ減少処理(毒抜き中は減らない)

        if (naviPoisonFlag)
            return;

        #endregion

        feverCount--;
        setFeverNumber();
        PlayerPrefs.SetInt("PrefsFeverCount", feverCount);
    }

    // フィーバー情報UIチェック
    private void setFeverNumber()
    {
        // Example: feverCountFix 30 and feverCount 12 fill the gauge to 18 / 30 = 0.6. At 0 or
        // below it switches to fever; Start calls this too, so a saved count of 0 opens fever at
        // launch.
        feverNumber.setNumber(feverCount);

        feverGauge.fillAmount = (float)(feverCountFix - feverCount) / feverCountFix;

        //ゼロでフィーバーモード
        if (feverCount <= 0)
        {
            // 念のため入れ
            objManager.SetActive(false);
            OnFever();
            JudgeBg(true);
            effecManager.FeverStartParticle(pageNum);
        }
    }
    #endregion

    #region Box箱制御

    //OK&NG確認
    private void JudgeOkNg(int type)
    {
        // Poison types go to the NG box, and all others to the OK box.
        if (poison[type])
            addNgBoxMushRoom(type);
        else
            addOkBoxMushRoom(type);
    }

    //箱に適したキノコをしまう＋Box数反映
    private void addOkBoxMushRoom(int type)
    {
        // Count, list, Home display and saved array are updated together so they stay in step.
        okBoxCount++;
        okBoxList.Add(type);
        home.ChangeBoxNumbers();
        PlayerPrefsX.SetIntArray("PrefsOkBoxList", okBoxList.ToArray());
    }

    //箱に適したキノコをしまう＋Box数反映
    public void addNgBoxMushRoom(int type)
    {
        ngBoxCount++;
        ngBoxList.Add(type);
        home.ChangeBoxNumbers();
        PlayerPrefsX.SetIntArray("PrefsNgBoxList", ngBoxList.ToArray());
    }

    //保存の為に入れる
    public void updateBoxCount()
    {
        okBoxCount = okBoxList.Count;
        ngBoxCount = ngBoxList.Count;
    }

    //箱が予測1こ前ならフルと判定
    public bool confirmBoxFullDiff()
    {
        // True when the OK count plus reserve reaches okMax with reserve above 0, or when the NG
        // count plus reserve reaches ngMax. Example: okMax 15, okBoxCount 13 and reserve 2 give
        // true.
        if ( (reserve > 0 && okBoxCount + reserve >= okMax) || ngBoxCount + reserve >= ngMax)
        {
            return true;
        }
        return false;
    }

    public bool confirmBoxFull()
    {
        // Compares the counts to the caps by exact equality.
        return okBoxCount == okMax || ngBoxCount == ngMax;
    }
    #endregion

    #region 背景制御

    //ホームタブ背景に戻す
    public void DefaultBg()
    {
        // Re-enables tabs and restores the home layout. soilSPs is not touched here; EndJudge and
        // EndFever turn it back on after calling this.
        notTab = false;
        commonUI.localPositionY(0f);
        uiBg.gameObject.SetActive(false);
        spBg.sprite = defSP;
        tables.SetActive(true);
    }

    //図鑑シート背景
    public void BookDetailBg()
    {
        // Locks tab switching and lifts the shared currency bar while the detail page shows.
        notTab = true;
        commonUI.localPositionY(50f);
        uiBg.gameObject.SetActive(true);
        uiBg.spriteName = "zukan_bg";
    }

    //図鑑吹き出し背景
    public void BookTalkBg()
    {
        uiBg.gameObject.SetActive(true);
        uiBg.spriteName = "kaiwa_bg";
    }
    
    //判定シーンに切り替える(引数によって判定シーンかフィーバーシーンを返す)
    public void JudgeBg(bool fever)
    {
        // Hides the currency bar, UI background, tables and soil accessories, and picks the fever
        // or judge sprite.
        commonUI.gameObject.SetActive(false);
        uiBg.gameObject.SetActive(false);

        if (fever)
        {
            spBg.sprite = feverSP;
        }
        else
        {
            spBg.sprite = judgeSP;
        }

        tables.SetActive(false);
        soilSPs.SetActive(false);
    }
    #endregion

    #region タブ操作

    // ホームタブへ遷移
    public void OnHomeTab()
    {
        // Blocked while notTab is set. Of the four tab methods, only this one may show an
        // interstitial and re-enable objManager; the others hide objManager.
        if (notTab)
            return;

        // インター広告表示
        ShowInterAd();
        objManager.SetActive(true);
        uiManager.ChangeTab(UIManager.UITypes.Home);
    }

    // ショップタブへ遷移
    public void OnShopTab()
    {
        if (notTab)
            return;

        objManager.SetActive(false);
        uiManager.ChangeTab(UIManager.UITypes.Shop);
    }

    // 図鑑タブへ遷移
    public void OnBookTab()
    {
        if (notTab)
            return;

        objManager.SetActive(false);
        uiManager.ChangeTab(UIManager.UITypes.Book);
    }

    // 設定タブへ遷移
    public void OnSettingTab()
    {
        if (notTab)
            return;

        objManager.SetActive(false);
        uiManager.ChangeTab(UIManager.UITypes.Setting);
    }
    
    #endregion

    #region 判定シーン遷移制御

    public void OnJudge(int num)
    {
        //安全な番号を確保(毒抜きコルーチンを走らせてるときに、この番号が書き変えられてしまった時バグる危険性を防止できる)
        JudgeNumber = num;

        notTapFlag = true;

        // If releases are still pending, delayJudge polls every frame until reserve is 0 and then
        // runs the same three steps.
        if (reserve == 0)
        {
            // 判定演出中の遷移避け
            dManager.SetJudgeTransition();
            StartCoroutine("ScreenChangeAnimation");

            uiManager.HideHomeScreen();
        }
        else
        {
            StartCoroutine(delayJudge());
        }
    }

    IEnumerator delayJudge()
    {
        while (reserve != 0)
        {
            yield return new WaitForEndOfFrame();
        }

        // 判定演出中の遷移避け
        dManager.SetJudgeTransition();
        StartCoroutine("ScreenChangeAnimation");

        uiManager.HideHomeScreen();
    }

    // フィーバー遷移
    public void OnFever()
    {
        // Stops the BGM, recentres the camera and swaps to the fever screen.
        ChangeBGM(PlayAudio.stop, true);
        MoveReset();
        uiManager.HideHomeScreen();
        uiManager.ShowFeverScreen();
    }

    // 判定戻り
    public void EndJudge(bool success)
    {
        commonUI.gameObject.SetActive(true);

        notTapFlag = false;

        // Success plays the good sound and records the release with judge true, so it skips the
        // fever count. Failure restores home and takes a tenth of the coins, rounded down by
        // integer division: 1234 coins loses 123, and under 10 coins loses none.
        if (success)
        {
            GoodSE();
            addRelaseCharaCount(JudgeNumber, true);
            tabs.JudgeEndBookTabChange();
        }
        else
        {
            BadSE();

            // 背景逆版
            DefaultBg();
            soilSPs.SetActive(true);
            // ホーム要素ランクUpを表示させておく
            objManager.SetActive(true);
            dManager.ShowJudgeMissDialog(myCoin / 10);

            //コイン1割消滅
            addCoin(-(myCoin / 10));

            ChangeBGM(PlayAudio.game, true);
        }

        uiManager.HideJudgeScreen(success);
    }

    // フィーバー戻り
    public void EndFever()
    {
        
        // 背景逆版
        DefaultBg();
        soilSPs.SetActive(true);
        uiManager.HideFeverScreen();
        // ホーム要素ランクUpを表示させておく
        objManager.SetActive(true);
        commonUI.gameObject.SetActive(true);

        // Resets the fever counter to full, redraws the gauge and writes the key.
        feverCount = feverCountFix;
        setFeverNumber();
        PlayerPrefs.SetInt("PrefsFeverCount", feverCount);

        // BGM再生
        ChangeBGM(PlayAudio.game, true);
    }

    IEnumerator ScreenChangeAnimation()
    {
        // Starts the transition animation, waits 2 seconds of scaled time, then swaps to the judge
        // background and screen.
        dManager.dAnime.Play("JudgeTransition");

        yield return new WaitForSeconds(2f);

        //キノコ送りでナビとさすんを重複描画させないように修正
        objManager.SetActive(false);
        MoveReset();
        JudgeBg(false);
        uiManager.ShowJudgeScreen();
    }

    //きのこランダム抽性
    public int GetRandomMushRoomType(int rank)
    {
        // Random.Range with int arguments excludes the maximum, so any element of the pool can be
        // chosen; a rank outside 0 to 2 returns type 0.
        int typeNumber = 0;

        //ランクに応じて抽性するのではなくランクによって格納されているリストからランダム
        switch (rank)
        {
            case 0:
                typeNumber = normalTypes[UnityEngine.Random.Range(0, normalTypes.Length)];
                break;
            case 1:
                typeNumber = rareTypes[UnityEngine.Random.Range(0, rareTypes.Length)];
                break;
            case 2:
                typeNumber = sRareTypes[UnityEngine.Random.Range(0, sRareTypes.Length)];
                break;
        }

        return typeNumber;
    }

    public int GetMushRoomRank()
    {
        return GetMushRoomRank(JudgeNumber);
    }

    public int GetMushRoomRank(int num)
    {
        // Types 0, 1 and 3 are rank 0, types 2 and 5 rank 1, and types 4, 6 and 7 rank 2; any
        // other number falls back to 0.
        int rank = 0;
        switch (num)
        {
            //ノーマル
            case 0:
            case 1:
            case 3:
                rank = 0;
                break;

            //レア
            case 2:
            case 5:
                rank = 1;
                break;

            //スーパーレア
            case 4:
            case 6:
            case 7:
                rank = 2;
                break;
        }
        return rank;
    }
    #endregion

    #region サウンドマネージャー制御

    // BGM再生
    public void ChangeBGM(PlayAudio audio, bool play)
    {
        // A request for the current track is ignored. Stop pauses without changing the clip; other
        // values load the clip at the enum's index and either play it or leave it paused. Example:
        // after stop, a game request loads and plays the game clip.
        if (playAudio == audio) return;

        if(audio == PlayAudio.stop)
            audioBGM.Pause();
        else
        {
            audioBGM.clip = aClipBGM[(int)audio];
            if (play)
                audioBGM.Play();
            else
                audioBGM.Pause();
        }
        playAudio = audio;
    }

    // 設定ボタンON/OFF時
    public void ChangeSound()
    {
        // Flips and stores the preference only; SoundON or SoundOFF must be called separately to
        // apply it.
        if (soundFlag)
        {
            PlayerPrefs.SetInt("PrefsSound", 0);
        }
        else
        {
            PlayerPrefs.SetInt("PrefsSound", 1);
        }

        soundFlag = !soundFlag;
    }

    // ボタン押下時はできないので 外部制御 
    public void SoundON()
    {
        // Covers NGUI sounds and both AudioSources.
        NGUITools.soundVolume = 1;
        audioBGM.mute = false;
        audioSE.mute = false;
    }

    // ボタン押下時はできないので 外部制御 
    public void SoundOFF()
    {
        NGUITools.soundVolume = 0;
        audioBGM.mute = true;
        audioSE.mute = true;
    }

    // ゲーム停止 from アプリバックグラウンド
    public void PauseBGM()
    {
        audioBGM.Pause();
    }

    // ゲーム再開 to アプリバックグラウンド
    public void ResumeBGM()
    {
        audioBGM.Play();
    }

    public void BadSE()
    {
        audioSE.PlayOneShot(badSE);
    }

    public void CoinSE()
    {
        audioSE.PlayOneShot(coinSE);
    }
    public void EatSE()
    {
        audioSE.PlayOneShot(eatSE);
    }

    public void EnemySE()
    {
        audioSE.PlayOneShot(enemySE);
    }

    public void GoodSE()
    {
        audioSE.PlayOneShot(goodSE);
    }

    public void ResultSE()
    {
        audioSE.PlayOneShot(kekkaSE);
    }

    public void KinokoSE()
    {
        audioSE.PlayOneShot(kinokoSE);
    }

    public void OkSE()
    {
        audioSE.PlayOneShot(okSE);
    }

    public void SiwakeSE()
    {
        audioSE.PlayOneShot(siwakeSE);
    }

    public void SprinklerSE()
    {
        audioSE.PlayOneShot(sprinklerSE);
    }

    #endregion

    #region 後付け

    public string ConfirmAikotoba(string kotoba)
    {
        // An exact match pays three of item 2 once and saves the claimed flag; a repeat match or
        // any other text returns a message and changes nothing.
        if (aikotoba == kotoba)
        {
            if (aikotobaFlag)
            {
                return "ご入力頂いたあいことばは\nすでに入力済みです。";
            }
            else
            {
                aikotobaFlag = true;
                PlayerPrefs.SetInt("PrefsAikotoba", 1);
                PlayerPrefs.Save();
                addItem(2, 3);
                return "入力ありがとうございます\nアップスターを3つ\nプレゼントしました！";
            }
        }
        else
        {
            return "ご入力頂いたあいことばは\nご利用できません。\nお手数ですが\nご確認の上再度ご入力下さい。";
        }
    }
    #endregion

    #region タスクキラー対策

    void OnApplicationPause(bool pauseStatus)
    {
        // Skipped during the tutorial. On pause it schedules local notifications and saves what
        // RecalcTimers needs; on resume it calls RecalcTimers.
        if(tutorialFlag) return;

        if (pauseStatus)
        {
            Debug.Log("OnApplicationPause TRUE : START");

            if (notPushFlag)
            {
                return;
            }
            // The longest remaining soil time sets the harvest notification, so it fires when the
            // last soil is ready; nothing is scheduled if no soil has time left.
            int maxTime = 0;//最大値を覚えとく
            int remainTime = 0;

            //アプリ外で復活
            foreach (Soil soil in soils)
            {
                remainTime = soil.getRemainTime();
                //今まで取得した値より大きかったらデータを上書き
                if (maxTime < remainTime)
                {
                    maxTime = remainTime;
                }
            }

            if (maxTime > 0)
                SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification("ギジンキノコ", "キノコが収穫できます！", maxTime);

            if (showerCount != 3)
            {
                // Seconds until all 3 charges are back: the current countdown plus a full period
                // for each further missing charge. Example: 1 charge, showerTimeFix 600 and
                // showerRTime 200 give 600 * 1 + 200 = 800.
                int nextRecoveryCount = 2 - showerCount;
                int cureTime = showerTimeFix * nextRecoveryCount + showerRTime;

                PlayerPrefs.SetInt("PrefsShowerRTime", showerRTime);
                PlayerPrefs.SetString("PrefsTimeStamp", DateTime.Now.ToString());

                // In the Editor the method returns here, before the shower notification and the
                // detox block.
                if (Application.isEditor)
                {
                    return;
                }
                SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification("ギジンキノコ", "シャワーが全回復しました！", cureTime);
            }

            if (naviPoisonFlag)
            {
                // Saving the remaining detox seconds lets RecalcTimers subtract the time spent
                // away on resume.
                PlayerPrefs.SetInt("PrefsNaviDetoxTime", detoxTime);
                PlayerPrefs.SetString("PrefsTimeStamp", DateTime.Now.ToString());

                if (detoxTime > 0)
                {
                    SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification("ギジンキノコ", "ナビが元気になりました！", detoxTime);
                }
            }
        }
        else
        {
            Debug.Log("OnApplicationPause FALSE : START");
            RecalcTimers();
            Debug.Log("OnApplicationPause FALSE : END");
        }
    }

    private void RecalcTimers()
    {
        //ポップアップ引っかかり対策
        if (!startFlag)
        {
            return;
        }

        //アプリ内で通知を出さないようにする
        SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();

        foreach (Soil soil in soils)
        {
            soil.RecalculateTimeAndStart();
        }

        //アプリ内で復活
        {
            string timeStamp = PlayerPrefs.GetString("PrefsTimeStamp", string.Empty);

            if (!string.IsNullOrEmpty(timeStamp))
            {
                PlayerPrefs.SetString("PrefsTimeStamp", string.Empty);

                TimeSpan oldDataTime = DateTime.Now - DateTime.Parse(timeStamp);

                // Whole seconds elapsed since the pause.
                int diffTime = (int)oldDataTime.TotalSeconds;
                Debug.Log("アプリ外経過時間 : " + diffTime);

                // シャワー差分回復リセット
                if (showerCount != 3)
                {
                    // 経過時間を回復時間で割る

                    int remindTime = diffTime + (showerTimeFix - showerRTime);
                    // Elapsed time is added to the part of the current period already spent.
                    // Example: showerTimeFix 600, showerRTime 200 and 1000 s away give 1000 + 400
                    // = 1400. That adds 2 charges, and the next one is 600 - 1400 % 600 = 400 s
                    // away.
                    int remindCount = remindTime / showerTimeFix;

                    // 回復
                    if (remindCount > 0)
                    {
                        addSprinklerCount(remindCount);
                    }

                    // 状態確認
                    if (showerCount == 3)
                    {
                        Debug.Log("全回復");
                        showerRTime = 0;
                        CancelInvoke("showerRecoveryCount");
                    }
                    else
                    {
                        Debug.Log("回復量 : " + remindCount);
                        // 次回復までの残り時間取得
                        showerRTime = showerTimeFix - remindTime % showerTimeFix;
                        Debug.Log("Next回復残り時間 : " + showerRTime);

                        if (showerRTime <= 0)
                        {
                            Debug.Log("Next回復残り時間 + MAX");
                            showerRTime = showerTimeFix;
                        }

                        // 回復
                        if (!IsInvoking("showerRecoveryCount"))
                        {
                            InvokeRepeating("showerRecoveryCount", 1f, 1f);
                        }

                    }

                }

                if (detoxTime > 0)
                {
                    // Example: detoxTime 300 and 120 s away leave 180, and naviPoisonEnd restarts
                    // the countdown from there; 400 s away cures at once through naviDetox.
                    detoxTime -= diffTime;
                    // 0以下なら解毒
                    if (detoxTime > 0)
                    {
                        naviPoisonFlag = true;
                        naviPoisonEnd();
                    }
                    else
                    {
                        naviDetox();
                    }
                }
            }
        }
    }
    #endregion

    #region カメラ移動制御

    // 移動初期化
    public void MoveReset()
    {
        // Returns to the centre page and shows each arrow only if its side is unlocked.
        pageNum = 0;
        mainCam.localPositionX(0f);
        ArrowL.SetActive(anlockLeft);
        ArrowR.SetActive(anlockRight);
    }

    public void MoveLeft()
    {
        // Pages are 640 units apart. Arriving at -1 hides the left arrow and makes sure the right
        // one shows; arriving anywhere else shows both.
        pageNum--;
        mainCam.addLocalPositionX(-640f);
        if (pageNum == -1)
        {
            ArrowL.SetActive(false);
            if (!ArrowR.activeSelf)
            {
                // アプリ最小→再アプリ起動後になぜかSetActiveFalseで右矢印消えることがある
                ArrowR.SetActive(true);
            }
        }
        else
        {
            ArrowL.SetActive(true);
            ArrowR.SetActive(true);
        }
    }

    public void MoveRight()
    {
        // Arriving at 1 hides the right arrow. Otherwise the left arrow shows, and the right one
        // shows only if the right side is unlocked.
        pageNum++;
        mainCam.addLocalPositionX(640f);
        if (pageNum == 1)
        {
            ArrowR.SetActive(false);
        }
        else
        {
            ArrowL.SetActive(true);
            ArrowR.SetActive(anlockRight);
        }
    }

    #endregion

    /// <summary>
    /// 広告フラグ判定
    /// 動画ある → ON
    /// 動画なし → OFF
    /// </summary>
    //広告表示有無
    public void CheckUnityAds()
    {
        // The balloon appears only when no charges remain and an ad is ready, matching the offer
        // in useShower.
        if (showerCount == 0 && Advertisement.isReady())
        {
            adsBalloon.SetActive(true);
        }
        else
        {
            adsBalloon.SetActive(false);
        }
    }

    #region ピックアップ購入時制御

    public void InitGameDataStart()
    {
        // Wipes and saves all preferences, then reloads the Main scene so that Awake reads
        // defaults and the tutorial starts again.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        Application.LoadLevel("Main");
    }

    #endregion
}
