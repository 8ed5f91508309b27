/*
 * Runs three scripted, tap-driven dialogues with the guide character: the main first-play
 * tutorial, a poison mushroom tutorial and a short fever time tutorial. Each dialogue shows one
 * entry of its text array per step and advances tutorialNum. A switch on the new tutorialNum
 * starts a step that locks other buttons, points the arrow at a target and sets tutorialStopFlag
 * so the next-button cannot advance. NGUI EventDelegate handlers on the target buttons are each
 * added for one click, then removed, and they chain the steps. Update polls pointer presses to
 * catch taps on tagged 2D colliders (Soil, Mushroom, Navi).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// TutorialStart copies this into tutorialNum, so it picks the first main-tutorial entry shown;
	/// 0 starts at the beginning.
	/// </summary>
	[SerializeField]private int debugNum;

	/// <summary>
	/// Counts soil taps in the main tutorial. The first tap sets the dialog hint, and
	/// StartSoilTutorial2 waits until the count reaches 2.
	/// </summary>
	[SerializeField]private int soilTapCount;

	/// <summary>
	/// While true, NextTalk, NextPoisonTalk and NextFeverTalk ignore clicks, so the dialogue holds
	/// until a step handler clears the flag.
	/// </summary>
	[SerializeField]private bool tutorialStopFlag;
	/// <summary>
	/// Set by SprinkerEnd and cleared by the first held press over a Mushroom collider, so the
	/// mushroom is pulled once.
	/// </summary>
	[SerializeField]private bool kinokoTapFlag;
	/// <summary>
	/// Allows exactly one soil tap: OnTapObject clears it on the tap it handles, and each soil step
	/// sets it again.
	/// </summary>
	[SerializeField]private bool soilTapFlag;
	/// <summary>
	/// Set by EatAnimationEnd. Both tap pollers check it and clear it on a Navi tap, so the navi
	/// dialog opens once per arming.
	/// </summary>
	[SerializeField]private bool naviTapFlag;
	/// <summary>
	/// Stops StartBigFont from starting a second sequence while one is still playing.
	/// </summary>
	[SerializeField]private bool animeFlag;
	/// <summary>
	/// Set for the whole poison tutorial so Update skips OnTapObject and only OnTapPoisonNavi reads
	/// taps.
	/// </summary>
	[SerializeField]private bool noTapFlag;
	/// <summary>
	/// Turns on OnTapPoisonNavi polling in Update, from EatAnimationEnd until the navi tap is
	/// handled.
	/// </summary>
	[SerializeField]private bool poisonUpdate;

	[SerializeField]private UILabel tutorialLabel;
	[SerializeField]private Transform tutorialFrame;
	[SerializeField]private Transform tutorialArrow;
	[SerializeField]private GameObject tutorialBtn;
	[SerializeField]private int tutorialNum;
	/// <summary>
	/// Tag of the collider under the pointer at press time. A release only counts as a tap when it
	/// lands on the same tag. Many step handlers reset it to null so a press left over from an
	/// earlier step cannot finish a new tap.
	/// </summary>
	[SerializeField]private string colTag;
	[SerializeField]private Soil tutorialSoil;


	[SerializeField]private Transform soil1;
	[SerializeField]private GameObject soilBtn2;
	[SerializeField]private GameObject soilBtn3;
	[SerializeField]private GameObject soil2;
	[SerializeField]private GameObject soil3;
	[SerializeField]private UIButton shop;
	[SerializeField]private UIButton book;
	[SerializeField]private UIButton setting;

	[SerializeField]private Transform TargetMoneyFrame;

	[SerializeField]private Transform homeButtons;
	[SerializeField]private GameObject deleteBtn;
	[SerializeField]private UIButton dialogNoBtn;
	[SerializeField]private UIButton set1_2;
	[SerializeField]private UIButton set1_3;
	[SerializeField]private UIButton set2_2;
	[SerializeField]private UIButton set2_3;
	[SerializeField]private UIButton setOkBtn;

	[SerializeField]private UIButton sprinkerBtn;

	[SerializeField]private UIButton detailCloseBtn;
	[SerializeField]private UIButton twitterBtn;
	[SerializeField]private UIButton faceBtn;
	[SerializeField]private UIButton item0;
	[SerializeField]private UIButton item1;
	[SerializeField]private UIButton item2;
	[SerializeField]private UIButton item3;
	[SerializeField]private UIButton item4;
	[SerializeField]private UIButton box;
	[SerializeField]private UIButton poisonBox;
	[SerializeField]private UIButton buyClose;
	[SerializeField]private UIButton chara0;
	[SerializeField]private UIButton allselectBtn;
	[SerializeField]private UIButton okBtn;
	[SerializeField]private UIButton eatBtn;
	[SerializeField]private UIButton yesBtn;
	[SerializeField]private UIButton noBtn;
	[SerializeField]private Transform myMoney;
	[SerializeField]private Transform myKP;

	public delegate void OnFTEnd ();
	/// <summary>
	/// Callback kept by FeverTutorialStart and called first in FeverTutorialEnd.
	/// </summary>
	public OnFTEnd onFTEnd;

	[SerializeField]private UIButton healBtn;
	[SerializeField]private UIButton closeBtn;


	//**** ドクキノコチュートリアルのテキスト ****start
	private string[] tutorialText = new string[] {
		"初めまして！\n君がボクと一緒にギジンキノコを\n栽培してくれる人なのね？",
		"ボクのことはナビって呼んでね",
		"え？\nギジンキノコってなんなのって？",
		"擬人化したキノコの名称なのね",
		"数年前、人型になるキノコが\n発見されたのね",
		"そのキノコはギジンキノコと\n名づけられたのね",
		"今では研究が進められて、\nいろんな種類のキノコが\n擬人化するようになったのね",
		"魔法科学の力ってすごいのね〜！",
		"でも、なぜ擬人化するのかは\n未だに不明なのね",
		"ん？\nなぜギジンキノコを\n栽培するのかって？",
		"ボクはキノコのことを\n全然知らないのね",
		"本物のキノコをまともに\n見たことすらないのね",
		"だからギジンキノコを栽培して\n少しづつキノコについて\n詳しくなりたいのね",
		"え？君も？嬉しいのね！",
		"それじゃあ、さっそく\nギジンキノコ収穫までの\n手順を教えるのね",
		"まず、そこにある『土』を\nタップするのね",
		"これで肥料とキノコ菌を\nセットした状態になったのね！",
		"肥料とキノコ菌の値段が高いほど\nレアリティが高いギジンキノコが\n収穫できるのね",
		"ただ、レアリティが\n高いほど成長時間が長いのね",
		"どのギジンキノコが生えてくるか\n収穫するまでわからないから\nワクワクするのね♪",
		"キノコがあとどれくらいで\n収穫できるのか気になる時は\nもう一度土をタップしてね",
		"そうすると収穫できるまでの\n時間が再表示されるのね",
		"今回はすぐに収穫するために\nスプリンクラーを使ってみるのね！",
		"このスプリンクラーは１回の使用に\nつき５分育成時間を短縮できる\n魔法のスプリンクラーなのね",
		"栽培中のキノコ全てに効果があって\n１時間で１回復するのね！\nスプリンクラーをタップするのね！",
		"収穫できる状態になったのね！\nキノコをタップするのね！",
		"さぁ、仕分けの時間なのね！",
		"初収穫のキノコは\n必ず仕分けることになるのね",
		"え？\n仕分ける意味はあるのかって？",
		"当たり前なのね！\n食用か毒か見分ける力は\nとても大事なのね",
		"画面左右に食用キノコと\n毒キノコの箱があるのね",
		"食用だと思ったら左に\n毒だと思ったら右に\nスワイプするのね",
		"でもこのギジンキノコは\n食用みたいなのね",
		"左の食用キノコの箱に\nスワイプしてね！",
		"仕分けに成功すると\n図鑑に登録されるのね",
		"逆に、仕分けに失敗した\nギジンキノコは成功するまで\n図鑑に登録されないのね",
		"せっかく育てたのに\n収穫したことにもならないから\n注意なのね",
		"ギジンキノコを\nたくさん収穫すると\nイラストが解放されるのね",
		"イラストを解放すると\nギジンキノコ達の会話も\n見れるのね",
		"そこはオマケ程度に\n楽しむといいのね",
		"次はキノコの売却について\n教えるのね！\nホームボタンを押すのね",
		"収穫したキノコを売って\nコインにするのね",
		"え？かわいそう？",
		"う、うーん…でもコインが\nなければ新しいギジンキノコの\n栽培もできないのね…",
		"これは仕方ないのね。\nこういうシステムなのね",
		"収穫BOXをタップするのね",
		"コインが増えたのね！",
		"キノコを売却すると\nコインが増えるのね\n",
		"コインは肥料・キノコ菌\nの購入以外に貯金すること\nができるのね\n",
		"貯金をすると育成できる\nキノコの数が増えたり\nいいことがいっぱいあるのね",
		"ボクにタップして貯金を\n選択するとできるのね\nあとで試してみるのね！",
		"そして毒キノコは\nKP(キノコポイント)が\nもらえるのね♪",
		"KPはショップ画面で\nアイテムと交換できるのね",
		"欲しいアイテムがあったら\n交換するといいのね",
		"最後にたまに邪魔しにくる\nやつがいるのね！！！",
		"そいつはタップで\n撃退してほしいのね！",
		"説明はこれぐらいなのね！\n長くなってしまって\n申し訳ないのね",
		"他にもいろいろな要素が\nあるのね！",
		"わからなくなったら\n設定のヘルプを見るのね！",
		"ギジンキノコの収穫を\n少しでも楽しんで\nもらえたら嬉しいのね♪","",
	};
	/// <summary>
	/// Thirteen entries, the last one empty. OnPoisonTalk acts when tutorialNum becomes 7, 9 and
	/// 13, so the empty entry is on screen at the moment the tutorial ends.
	/// </summary>
	private string[] poisonTutorialText = new string[] {
		"毒キノコについて説明するのね！",
		"毒キノコは普通のキノコと違って\n売却することができないのね！",
		"でも捨てるのはもったいないから\nボクが食べてあげるのね\nそして代わりにKPをあげるのね！",
		"ボクは毒キノコを食べると\n個数に関係なく１時間毒状態\nになって動けなくなるのね！",
		"ボクが毒状態の間は貯金と即栽培が\nできなくなってさらにフィーバータイム\nも発生しなくなるのね！",
		"その点には注意してほしいのね！",
		"じゃあ毒キノコを\nタップしてほしいのね",
		"食べさせるを\nタップしてほしいのね",
		"ボクをタップしてみるのね\n毒状態から回復までの時間が\n表示されるのね",
		"今回は毒状態を回復する\nDr.ヒールをプレゼントするから\n使ってみてほしいのね",
		"ちなみにボクは毒状態から\n回復すると毒キノコを食べた数に\n応じて大きくなるのね！",
		"これからも収穫したらボクに\n食べさせてほしいのね♪","",
	};

	/// <summary>
	/// Saves the PlayerPrefs flag before anything else. It then locks the shop, book, settings and
	/// dialog buttons and subscribes NextPoisonTalk to the next-button. Finally it shows entry 0
	/// right away.
	/// </summary>
	public void PoisonTutorialStart()
	{
		PlayerPrefs.SetInt("PrefsPoisonTutorial",1);
		PlayerPrefs.Save();
		noTapFlag = true;
		gameObject.SetActive(true);
		tutorialBtn.SetActive(true);
		tutorialStopFlag = false;
		tutorialNum = 0;
		shop.enabled = false;
		book.enabled = false;
		setting.enabled = false;
		// For UIButtons locked through their BoxCollider, OnEnabled is called after each collider
		// change. PoisonTutorialEnd repeats the pairs, except eatBtn, which PoisonSelect turns
		// back on.
		allselectBtn.GetComponent<BoxCollider>().enabled = false;
		allselectBtn.OnEnabled ();
		eatBtn.GetComponent<BoxCollider>().enabled = false;
		eatBtn.OnEnabled ();
		buyClose.GetComponent<BoxCollider>().enabled = false;
		buyClose.OnEnabled ();
		sprinkerBtn.GetComponent<BoxCollider>().enabled = false;
		sprinkerBtn.OnEnabled ();
		healBtn.enabled = false;
		closeBtn.enabled = false;
		noBtn.GetComponent<BoxCollider>().enabled = false;
		noBtn.OnEnabled ();
		tutorialFrame.gameObject.SetActive(true);
		EventDelegate.Add (tutorialBtn.GetComponent<UIButton> ().onClick, NextPoisonTalk);
		NextPoisonTalk();
	}

	/// <summary>
	/// Undoes the locks from PoisonTutorialStart and EatAnimationEnd. It unsubscribes the
	/// next-button so a later tutorial does not also run NextPoisonTalk, then reports the end to
	/// GameManager.
	/// </summary>
	public void PoisonTutorialEnd(){
		noTapFlag = false;
		gameObject.SetActive(false);
		shop.enabled = true;
		book.enabled = true;
		setting.enabled = true;
		item0.enabled = true;
		item1.enabled = true;
		item2.enabled = true;
		item3.enabled = true;
		item4.enabled = true;
		box.enabled = true;
		poisonBox.enabled = true;
		allselectBtn.GetComponent<BoxCollider>().enabled = true;
		allselectBtn.OnEnabled ();
		buyClose.GetComponent<BoxCollider>().enabled = true;
		buyClose.OnEnabled ();
		sprinkerBtn.GetComponent<BoxCollider>().enabled = true;
		sprinkerBtn.OnEnabled ();
		healBtn.enabled = true;
		closeBtn.enabled = true;
		noBtn.GetComponent<BoxCollider>().enabled = true;
		noBtn.OnEnabled ();
		tutorialFrame.gameObject.SetActive(false);
		EventDelegate.Remove (tutorialBtn.GetComponent<UIButton> ().onClick, NextPoisonTalk);
		GameManager.Instance.PoisonTutorialEnd();
	}

	public void NextPoisonTalk(){
		if (tutorialStopFlag) {
			return;
		}
		OnPoisonTalk ();
	}

	/// <summary>
	/// Shows the current entry, then switches on the incremented index. For example, showing entry
	/// 6 makes tutorialNum 7, which hides the next-button and waits for a chara0 tap.
	/// </summary>
	private void OnPoisonTalk() {
		tutorialLabel.text = poisonTutorialText[tutorialNum++];
		switch (tutorialNum) {
		case 7:
			tutorialStopFlag = true;
			tutorialBtn.SetActive(false);
			EventDelegate.Add (chara0.onClick, PoisonSelect);
			ArrowChangePosition(chara0.transform.position,false);
			break;
		// Reached only after EatAnimationEnd, which sets tutorialNum to 8 before advancing. It
		// points the arrow a little left of the navi and waits for OnTapPoisonNavi.
		case 9:
			tutorialStopFlag = true;
			tutorialBtn.SetActive(false);
			ArrowChangePosition(GameManager.Instance.navi.transform.position - new Vector3(0.1f,0f,0f),true);
			break;
		case 13:
			PoisonTutorialEnd();
			break;
		}
	}

	/// <summary>
	/// First handler in the eat chain: chara0 tap, then eatBtn tap (EatOk), then yesBtn tap
	/// (EatEnd). Each handler removes itself and adds the next one. chara0 is disabled here and
	/// turned back on by EatAnimationEnd.
	/// </summary>
	void PoisonSelect(){
		eatBtn.GetComponent<BoxCollider>().enabled = true;
		eatBtn.OnEnabled ();
		tutorialLabel.text = "食べさせるボタンをタップするのね！";
		chara0.enabled = false;
		ArrowChangePosition(eatBtn.transform.position,true);
		EventDelegate.Add (eatBtn.onClick, EatOk);
		EventDelegate.Remove (chara0.onClick, PoisonSelect);
	}

	void EatOk(){
		tutorialLabel.text = "はいをタップするのね！";
		EventDelegate.Remove (eatBtn.onClick, EatOk);
		EventDelegate.Add (yesBtn.onClick, EatEnd);
		ArrowChangePosition(yesBtn.transform.position,false);
	}

	/// <summary>
	/// The next-button becomes visible, but tutorialStopFlag is still set, so clicks do nothing
	/// until EatAnimationEnd.
	/// </summary>
	void EatEnd(){
		tutorialBtn.SetActive(true);
		EventDelegate.Remove (yesBtn.onClick, EatEnd);
		tutorialArrow.gameObject.SetActive (false);
		tutorialFrame.gameObject.SetActive(false);
	}

	/// <summary>
	/// Called from outside once the eating animation finishes. Setting tutorialNum to 8 makes
	/// NextPoisonTalk show entry 8 and land on case 9. That means entry 7 is not shown on this
	/// path; PoisonSelect sets the label text in its place. The item and box buttons are then
	/// disabled so only the navi tap moves the tutorial on.
	/// </summary>
	public void EatAnimationEnd(){
		tutorialNum = 8;
		tutorialStopFlag = false;
		tutorialFrame.gameObject.SetActive(true);
		tutorialFrame.positionY (poisonBox.transform.position.y);
		NextPoisonTalk ();
		item0.enabled = false;
		item1.enabled = false;
		item2.enabled = false;
		item3.enabled = false;
		item4.enabled = false;
		box.enabled = false;
		naviTapFlag = true;
		poisonUpdate = true;
		chara0.enabled = true;
		poisonBox.enabled = false;
	}

	/// <summary>
	/// Same press and release matching as OnTapObject, but it only reacts to Navi. It calls
	/// OnPoisonTalk directly because tutorialStopFlag is still set from case 9. That shows entry 9
	/// and leaves tutorialNum at 10.
	/// </summary>
	void OnTapPoisonNavi() {
		if (Input.GetMouseButtonDown(0)) {
			// Looks for a collider within a 0.01-unit circle around the pointer's world position.
			Collider2D col = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.01f);
			if (col) {
				colTag = col.tag;
			} else {
				colTag = null;
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			Collider2D col = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.01f);
			if (col && naviTapFlag && col.tag.Equals ("Navi") && col.tag == colTag) {
				Debug.Log ("OnTapPoisonNavi : showNaviDialog");
				naviTapFlag = false;
				poisonUpdate = false;
				healBtn.enabled = true;
				OnPoisonTalk ();
				tutorialBtn.SetActive(false);
				ArrowChangePosition(healBtn.transform.position,false);
				EventDelegate.Add (healBtn.onClick, useDrHeal);
				GameManager.Instance.showNaviDialog ();
				// Grants an item through GameManager right before the arrow is sent to healBtn.
				GameManager.Instance.addItem(4,1);
				return;
			}
		}
	}

	/// <summary>
	/// Heal chain: healBtn tap, then yesBtn tap (confirmYes). confirmYes clears the stop flag and
	/// shows entry 10. Two further next-button clicks reach the empty entry 12 and end the
	/// tutorial.
	/// </summary>
	private void useDrHeal(){
		EventDelegate.Remove (healBtn.onClick, useDrHeal);
		EventDelegate.Add (yesBtn.onClick, confirmYes);
		ArrowChangePosition(yesBtn.transform.position,true);
	}

	private void confirmYes(){
		tutorialStopFlag = false;
		tutorialBtn.SetActive(true);
		tutorialArrow.gameObject.SetActive (false);
		EventDelegate.Remove (yesBtn.onClick, confirmYes);
		NextPoisonTalk();
	}

	//**** フィーバータイムチュートリアルのテキスト ****start

	string[] feverTutorialText = new string[] {
		"初めてのフィーバータイムなのね！",
		"少しだけフィーバータイム\nについて説明するのね！",
		"フィーバータイムとは\nコインとKPをたくさん\n手に入れることのできる",
		"ビッグチャンスなのね！",
		"今までに収穫したことのある\nキノコたちがいっぱい出てくるのね",
		"間違わずに食用は左\n毒は右にスワイプするのね",
		"連続で正解すると\nコンボボーナスがもらえるのね！",
		"制限時間内に頑張って\nたくさん仕分けるのね！",
		"",
	};

	/// <summary>
	/// The caller must pass a non-null callback, because FeverTutorialEnd invokes it without a
	/// check. Entry 0 is shown right away.
	/// </summary>
	public void FeverTutorialStart(OnFTEnd end){
		gameObject.SetActive(true);
		tutorialStopFlag = false;
		tutorialNum = 0;
		onFTEnd = end;
		tutorialBtn.SetActive(true);
		tutorialFrame.gameObject.SetActive(true);
		EventDelegate.Add (tutorialBtn.GetComponent<UIButton> ().onClick, NextFeverTalk);
		NextFeverTalk ();
	}

	public void FeverTutorialEnd(){
		onFTEnd ();
		gameObject.SetActive(false);
		tutorialFrame.gameObject.SetActive(false);
		EventDelegate.Remove (tutorialBtn.GetComponent<UIButton> ().onClick, NextFeverTalk);
		GameManager.Instance.FeverTutorialEnd ();
	}

	public void NextFeverTalk(){
		if (tutorialStopFlag) {
			return;
		}
		OnFeverTalk ();
	}

	/// <summary>
	/// The array has nine entries with an empty last one, so showing entry 8 brings tutorialNum to
	/// 9 and ends the fever tutorial.
	/// </summary>
	private void OnFeverTalk() {
		tutorialLabel.text = feverTutorialText[tutorialNum++];
		switch (tutorialNum) {
		case 9:
			FeverTutorialEnd ();
			break;
		}
	}


	//**** フィーバータイムチュートリアルのテキスト ****end






	//**** 基本チュートリアルのテキスト ****start

	

	public void TutorialStart () {
		// Subscribes NextTalk, locks every home and dialog button, and hides the second and third
		// soil and their buttons. It moves homeButtons to local y -500 until BuyTutorial2 sets it
		// to 100, then seats the navi at soil3's position.
		gameObject.SetActive(true);
		EventDelegate.Add (tutorialBtn.GetComponent<UIButton> ().onClick, NextTalk);
		tutorialStopFlag = false;
		tutorialNum = debugNum;
		soilTapCount = 0;
		shop.enabled = false;
		book.enabled = false;
		setting.enabled = false;
		noBtn.GetComponent<BoxCollider>().enabled = false;
		allselectBtn.GetComponent<BoxCollider>().enabled = false;
		buyClose.GetComponent<BoxCollider>().enabled = false;
		item0.GetComponent<BoxCollider>().enabled = false;
		item1.GetComponent<BoxCollider>().enabled = false;
		item2.GetComponent<BoxCollider>().enabled = false;
		item3.GetComponent<BoxCollider>().enabled = false;
		item4.GetComponent<BoxCollider>().enabled = false;
		box.GetComponent<BoxCollider>().enabled = false;
		poisonBox.GetComponent<BoxCollider>().enabled = false;
		set1_2.GetComponent<BoxCollider>().enabled = false;
		set1_3.GetComponent<BoxCollider>().enabled = false;
		set2_2.GetComponent<BoxCollider>().enabled = false;
		set2_3.GetComponent<BoxCollider>().enabled = false;
		dialogNoBtn.GetComponent<BoxCollider>().enabled = false;
		sprinkerBtn.GetComponent<BoxCollider>().enabled = false;
		noBtn.OnEnabled ();
		allselectBtn.OnEnabled ();
		buyClose.OnEnabled ();
		item0.OnEnabled ();
		item1.OnEnabled ();
		item2.OnEnabled ();
		item3.OnEnabled ();
		item4.OnEnabled ();
		box.OnEnabled ();
		poisonBox.OnEnabled ();
		set1_2.OnEnabled ();
		set1_3.OnEnabled ();
		set2_2.OnEnabled ();
		set2_3.OnEnabled ();
		dialogNoBtn.OnEnabled ();
		sprinkerBtn.OnEnabled ();
		soil2.SetActive(false);
		soil3.SetActive(false);
		soilBtn2.SetActive(false);
		soilBtn3.SetActive(false);
		// BuyTutorial repeats this seat call and the -0.022 y shift after the navi is shown again.
		GameManager.Instance.navi.OnSit(soil3.transform.position,false);
		GameManager.Instance.navi.transform.addPositionY(-0.022f);
		homeButtons.localPositionY(-500);
		MoneyFramePosition();
		NextTalk();
	}

	/// <summary>
	/// Reverses every lock from TutorialStart and also shows deleteBtn, which StartSoilTutorial1
	/// hid. The end dialog is given GameManager.TutorialEnd to call once it closes.
	/// </summary>
	public void TutorialEnd () {
		shop.enabled = true;
		book.enabled = true;
		setting.enabled = true;
		noBtn.GetComponent<BoxCollider>().enabled = true;
		allselectBtn.GetComponent<BoxCollider>().enabled = true;
		buyClose.GetComponent<BoxCollider>().enabled = true;
		item0.GetComponent<BoxCollider>().enabled = true;
		item1.GetComponent<BoxCollider>().enabled = true;
		item2.GetComponent<BoxCollider>().enabled = true;
		item3.GetComponent<BoxCollider>().enabled = true;
		item4.GetComponent<BoxCollider>().enabled = true;
		box.GetComponent<BoxCollider>().enabled = true;
		poisonBox.GetComponent<BoxCollider>().enabled = true;
		set1_2.GetComponent<BoxCollider>().enabled = true;
		set1_3.GetComponent<BoxCollider>().enabled = true;
		set2_2.GetComponent<BoxCollider>().enabled = true;
		set2_3.GetComponent<BoxCollider>().enabled = true;
		dialogNoBtn.GetComponent<BoxCollider>().enabled = true;
		sprinkerBtn.GetComponent<BoxCollider>().enabled = true;
		noBtn.OnEnabled ();
		allselectBtn.OnEnabled ();
		buyClose.OnEnabled ();
		item0.OnEnabled ();
		item1.OnEnabled ();
		item2.OnEnabled ();
		item3.OnEnabled ();
		item4.OnEnabled ();
		box.OnEnabled ();
		poisonBox.OnEnabled ();
		set1_2.OnEnabled ();
		set1_3.OnEnabled ();
		set2_2.OnEnabled ();
		set2_3.OnEnabled ();
		dialogNoBtn.OnEnabled ();
		sprinkerBtn.OnEnabled ();
		soil2.SetActive(true);
		soil3.SetActive(true);
		soilBtn2.SetActive(true);
		soilBtn3.SetActive(true);
		deleteBtn.SetActive(true);
		tutorialBtn.gameObject.SetActive(false);
		tutorialFrame.gameObject.SetActive(false);
		tutorialArrow.gameObject.SetActive(false);
		EventDelegate.Remove (tutorialBtn.GetComponent<UIButton> ().onClick, NextTalk);
		GameManager.Instance.dManager.ShowTutorialEndDialog (GameManager.Instance.TutorialEnd);
	}
	
	// Update is called once per frame
	void Update () {
		// The main tutorial's tap polling runs unless the poison tutorial is active. The poison
		// navi polling runs only while poisonUpdate is set.
		if (!noTapFlag) {
			OnTapObject ();
		}
		if (poisonUpdate) {
			OnTapPoisonNavi ();
		}
	}

	/// <summary>
	/// Records the tag under the pointer on press. A held pointer over a Mushroom pulls it with no
	/// tag match needed. On release, a Navi or Soil tap only counts when the tag matches the one
	/// recorded at press.
	/// </summary>
	void OnTapObject(){
		if (Input.GetMouseButtonDown(0)) {
			Collider2D col = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.01f);
			if (col) {
				colTag = col.tag;
			} else {
				colTag = null;
			}
		}
		if (Input.GetMouseButton(0)) {
			Collider2D col = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.01f);
			if (kinokoTapFlag && col && col.tag.Equals ("Mushroom")) {
				kinokoTapFlag = false;
				col.SendMessage ("OnPull");
				InitJudgeTutorial ();
				return;
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			Collider2D col = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0.01f);
			if (col) {
				if (naviTapFlag && col.tag.Equals ("Navi") && col.tag == colTag) {
					naviTapFlag = false;
					GameManager.Instance.showNaviDialog ();
					return;
				} else if (soilTapFlag && col.tag.Equals ("Soil") && col.tag == colTag) {
					// The first soil tap also calls showSoilSetDialog. The second only sends
					// OnSoil, and StartSoilTutorial2 notices the count has reached 2.
					soilTapCount++;
					soilTapFlag = false;
					if (soilTapCount == 1) {
						showSoilSetDialog ();
					}
					col.SendMessage ("OnSoil");
					return;
				}
			}
		}
	}

	public void NextTalk(){
		if (tutorialStopFlag) {
			return;
		}
		OnTalk ();
	}

	/// <summary>
	/// Shows entry tutorialNum and switches on the incremented value. Cases that set
	/// tutorialStopFlag hand control to a step chain, and that chain's last handler clears the flag
	/// and calls NextTalk. Case 23 and cases 47 to 55 only move or hide the arrow, and 61 follows
	/// the empty final entry.
	/// </summary>
	private void OnTalk() {
		tutorialLabel.text = tutorialText[tutorialNum++];
		switch (tutorialNum) {
		case 16:
			tutorialStopFlag = true;
			StartSoilTutorial1 ();
			break;
		// Started by name, so the coroutine's method name must stay the same as this string.
		case 21:
			tutorialStopFlag = true;
			StartCoroutine ("StartSoilTutorial2");
			break;
		case 23:
			SprinkerTutorial ();
			break;
		case 25:
			tutorialStopFlag = true;
			TapOKSpriker ();
			break;
		case 34:
			tutorialStopFlag = true;
			StartJudgeTutorial ();
			break;
		case 41:
			tutorialStopFlag = true;
			StartBuyTutorial();
			break;
		case 46:
			tutorialStopFlag = true;
			BuyTutorial2();
			break;
		case 47:
			getMoney ();
			break;
		case 52:
			getKP ();
			break;
		case 55:
			tutorialArrow.gameObject.SetActive (false);
			break;
		case 61:
			TutorialEnd ();
			break;
		}
	}

	/// <summary>
	/// Scales the label to 1.2, back to 1.0, then to 1.2 again, half a second each. EndBigFont then
	/// sets it to 1.
	/// </summary>
	public void StartBigFont(){
		if (animeFlag) {
			return;
		}
		animeFlag = true;
		Sequence s = DOTween.Sequence ().OnComplete (EndBigFont);
		s.Append (tutorialLabel.transform.DOScale (1.2f, 0.5f));
		s.Append (tutorialLabel.transform.DOScale (1.0f, 0.5f));
		s.Append (tutorialLabel.transform.DOScale (1.2f, 0.5f));
		s.SetEase (Ease.Linear);
		s.Play ();
	}

	private void EndBigFont(){
		animeFlag = false;
		tutorialLabel.transform.setScaleXY (1f);
	}
	//**** 土のチュートリアルstart ****

	private void StartSoilTutorial1 (){
		// Arms one soil tap and subscribes setOkBtn. Hiding the next-button means only the soil
		// and then the OK button can move the tutorial on.
		colTag = null;
		soilTapFlag = true;
		deleteBtn.SetActive(false);
		EventDelegate.Add (setOkBtn.onClick, showSoilSetDialogOk);
		ArrowChangePosition(soil1.position,true);
		tutorialBtn.SetActive(false);
	}

	private void showSoilSetDialog(){
		colTag = null;
		tutorialLabel.text = "今回は無料の肥料とキノコ菌を\nセットしておいたのね\n決定ボタンを押してみるのね♪";
		MoneyFrameHighPosition ();
		ArrowChangePosition(setOkBtn.transform.position,false);
	}

	/// <summary>
	/// Starts the tutorial soil's count and shows entry 16 through NextTalk.
	/// </summary>
	private void showSoilSetDialogOk (){
		colTag = null;
		MoneyFramePosition ();
		tutorialArrow.gameObject.SetActive(false);
		EventDelegate.Remove (setOkBtn.onClick, showSoilSetDialogOk);
		tutorialSoil.StartTutorialCount ();
		tutorialBtn.SetActive(true);
		tutorialStopFlag = false;
		NextTalk ();
	}

	/// <summary>
	/// After half a second it arms a second soil tap, then polls every frame until the count
	/// reaches 2. It calls OnTalk directly because tutorialStopFlag is still set, which shows entry
	/// 21. Three seconds later it clears the flag and shows entry 22, whose case 23 points at the
	/// sprinkler.
	/// </summary>
	IEnumerator StartSoilTutorial2 (){
		tutorialSoil.VanishState ();
		yield return new WaitForSeconds (0.5f);
		soilTapFlag = true;
		ArrowChangePosition(soil1.position + new Vector3(0, 0.15f, 0),true);
		while (soilTapCount != 2) {
			yield return new WaitForEndOfFrame ();
		}
		soilTapFlag = false;
		tutorialArrow.gameObject.SetActive(false);
		OnTalk();
		yield return new WaitForSeconds (3f);
		tutorialSoil.VanishState ();
		tutorialStopFlag = false;
		NextTalk();
	}

	//**** スプリンクラーのチュートリアルstart ****
	void TapOKSpriker(){
		// Reached after entry 24. Only the sprinkler button is unlocked; tapping it runs
		// TapSpriker once.
		tutorialBtn.SetActive(false);
		EventDelegate.Add (sprinkerBtn.onClick, TapSpriker);
		sprinkerBtn.GetComponent<BoxCollider>().enabled = true;
		sprinkerBtn.OnEnabled ();
	}

	/// <summary>
	/// Clearing tutorialStopFlag has no visible effect here, because the next-button stays hidden.
	/// </summary>
	void TapSpriker(){
		EventDelegate.Remove (sprinkerBtn.onClick, TapSpriker);
		sprinkerBtn.GetComponent<BoxCollider>().enabled = false;
		tutorialBtn.SetActive(false);
		tutorialStopFlag = false;
		StartCoroutine ("SprinkerEnd");

	}
	/// <summary>
	/// Waits 3 seconds, completes the tutorial soil, waits another 0.5 seconds, then points at the
	/// mushroom, arms kinokoTapFlag and shows entry 25.
	/// </summary>
	IEnumerator SprinkerEnd(){
		yield return new WaitForSeconds (3f);
		tutorialSoil.TutorialComplete ();
		yield return new WaitForSeconds (0.5f);
		ArrowChangePosition(soil1.position + new Vector3(0f,0.05f,0),true);
		kinokoTapFlag = true;
		tutorialStopFlag = false;
		NextTalk();
	}
	//**** スプリンクラーのチュートリアルend ****
	//**** 土のチュートリアルend ****

	void InitJudgeTutorial(){
		// Runs right after the mushroom pull. It hides the frame, arrow and navi and holds the
		// dialogue until setJudgeTutorialSetting is called from outside.
		colTag = null;
		tutorialStopFlag = true;
		tutorialBtn.SetActive(true);
		tutorialFrame.gameObject.SetActive (false);
		tutorialArrow.gameObject.SetActive(false);
		GameManager.Instance.navi.gameObject.SetActive (false);
	}

	public void setFeverTutorialSetting(float y){
		tutorialFrame.positionY (y);
	}

	/// <summary>
	/// Places the frame at the given y. After a 2-second coroutine delay it resumes at entry 26,
	/// and the following next-button clicks run until case 34 holds again.
	/// </summary>
	public void setJudgeTutorialSetting(float y){
		colTag = null;
		tutorialFrame.positionY (y);
		StartCoroutine ("setJudgeTutorialSetting2");
	}

	IEnumerator setJudgeTutorialSetting2(){
		colTag = null;
		yield return new WaitForSeconds (2);
		tutorialStopFlag = false;
		tutorialFrame.gameObject.SetActive (true);
		NextTalk ();
	}

	private void StartJudgeTutorial (){
		colTag = null;
		tutorialStopFlag = true;
		tutorialBtn.SetActive(false);

	}

	/// <summary>
	/// Called from outside after sorting. It points at detailCloseBtn and locks the two share
	/// buttons until BookTutorial unlocks them.
	/// </summary>
	public void EndJudgeTutorial(){
		colTag = null;
		tutorialFrame.gameObject.SetActive (false);
		ArrowChangePosition(detailCloseBtn.transform.position,false);
		faceBtn.GetComponent<BoxCollider> ().enabled = false;
		twitterBtn.GetComponent<BoxCollider> ().enabled = false;
		faceBtn.OnEnabled ();
		twitterBtn.OnEnabled ();
		EventDelegate.Add (detailCloseBtn.onClick, BookTutorial);
	}

	/// <summary>
	/// Moves the frame below soil1, shows entry 34 and unlocks the share buttons locked by
	/// EndJudgeTutorial.
	/// </summary>
	private void BookTutorial (){
		colTag = null;
		SoilUnderPosition ();
		tutorialBtn.SetActive(true);
		tutorialFrame.gameObject.SetActive (true);
		tutorialArrow.gameObject.SetActive(false);
		tutorialStopFlag = false;
		NextTalk();
		EventDelegate.Remove (detailCloseBtn.onClick, BookTutorial);
		faceBtn.GetComponent<BoxCollider> ().enabled = true;
		twitterBtn.GetComponent<BoxCollider> ().enabled = true;
		faceBtn.OnEnabled ();
		twitterBtn.OnEnabled ();
	}

	/// <summary>
	/// Reached after entry 40. It enables the book button and moves the next-button to the money
	/// frame's height; BuyTutorial puts it back at local y 568.
	/// </summary>
	private void StartBuyTutorial (){
		colTag = null;
		book.enabled = true;
		EventDelegate.Add (book.onClick, BuyTutorial);
		tutorialBtn.transform.positionY (TargetMoneyFrame.position.y);
		ArrowChangePosition(book.transform.position,false);
	}

	/// <summary>
	/// Shows the navi again, because InitJudgeTutorial hid it, and reseats it the same way
	/// TutorialStart does.
	/// </summary>
	private void BuyTutorial (){
		colTag = null;
		book.enabled = false;
		tutorialArrow.gameObject.SetActive(false);
		tutorialBtn.transform.localPositionY (568);
		EventDelegate.Remove (book.onClick, BuyTutorial);
		tutorialStopFlag = false;
		MoneyFramePosition ();
		NextTalk();
		GameManager.Instance.navi.gameObject.SetActive (true);
		GameManager.Instance.navi.OnSit(soil3.transform.position,false);
		GameManager.Instance.navi.transform.addPositionY(-0.022f);
	}

	/// <summary>
	/// Sell chain: box tap, then chara0 tap (BuySelect), then okBtn tap (BuyOk), then yesBtn tap
	/// (BuyTutorialEnd). Each handler removes itself before or while adding the next.
	/// </summary>
	private void BuyTutorial2 (){
		colTag = null;
		homeButtons.localPositionY (100);
		box.GetComponent<BoxCollider>().enabled = true;
		box.OnEnabled ();
		EventDelegate.Add (box.onClick, showBuyBox);
		ArrowChangePosition(box.transform.position,true);
		tutorialBtn.SetActive(false);
	}

	private void showBuyBox(){
		colTag = null;
		EventDelegate.Remove (box.onClick, showBuyBox);
		EventDelegate.Add (chara0.onClick, BuySelect);
		ArrowChangePosition(chara0.transform.position,false);
		tutorialFrame.positionY (TargetMoneyFrame.position.y);
		tutorialLabel.text = "収穫したキノコをタップするのね！";
	}

	private void BuySelect(){
		colTag = null;
		tutorialLabel.text = "決定ボタンをタップするのね！";
		chara0.enabled = false;
		ArrowChangePosition(okBtn.transform.position,true);
		EventDelegate.Remove (chara0.onClick, BuySelect);
		EventDelegate.Add (okBtn.onClick, BuyOk);
	}

	private void BuyOk(){
		colTag = null;
		tutorialFrame.gameObject.SetActive (false);
		EventDelegate.Remove (okBtn.onClick, BuyOk);
		EventDelegate.Add (yesBtn.onClick, BuyTutorialEnd);
		ArrowChangePosition(yesBtn.transform.position,false);
	}

	/// <summary>
	/// Hides the sell box, turns chara0 back on and shows entry 46. Case 47 then points the arrow
	/// at the money display.
	/// </summary>
	private void BuyTutorialEnd(){
		colTag = null;
		chara0.enabled = true;
		GameManager.Instance.home.HideBoxSell ();
		tutorialFrame.gameObject.SetActive (true);
		EventDelegate.Remove (yesBtn.onClick, BuyTutorialEnd);
		MoneyFramePosition ();
		tutorialBtn.SetActive(true);
		tutorialStopFlag = false;
		NextTalk();
	}

	private void getMoney(){
		ArrowChangePosition(myMoney.transform.position,false);
	}

	private void getKP(){
		ArrowChangePosition(myKP.transform.position,false);
	}

	private void SprinkerTutorial(){
		ArrowChangePosition(sprinkerBtn.transform.position,false);
	}

	/// <summary>
	/// Frame offsets from the money frame: 0.28 below it here, 0.1 above it in
	/// MoneyFrameHighPosition. SoilUnderPosition places it 0.35 below soil1.
	/// </summary>
	private void MoneyFramePosition(){
		tutorialFrame.positionY (TargetMoneyFrame.position.y - 0.28f);
	}

	private void MoneyFrameHighPosition(){
		tutorialFrame.positionY (TargetMoneyFrame.position.y + 0.1f);
	}

	private void SoilUnderPosition(){
		tutorialFrame.positionY (soil1.position.y - 0.35f);
	}

	/// <summary>
	/// Every pointer move goes through here, which also makes the arrow visible. The bool is passed
	/// to the setDirectionY extension.
	/// </summary>
	private void ArrowChangePosition (Vector3 vec, bool direction) {
		tutorialArrow.gameObject.SetActive (true);
		tutorialArrow.position = vec;
		tutorialArrow.setDirectionY (direction);
	}
}
