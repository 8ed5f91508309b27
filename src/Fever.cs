/*
 * Runs a timed swipe quiz: a queue of randomly drawn characters is shown, and the player swipes
 * each one left or right. OnEnable either starts a tutorial that calls back FTutorialEnd or goes
 * straight to FeverSetting, which fills the queue and arms the touch box. OnPress measures each
 * swipe. OnFrick then scores it through Combo, throws off the front character and shifts the queue
 * with ChangeSpriteCharacter. The first swipe starts a one-second CountDown. The round ends when
 * the queue runs out or the timer reaches zero, and FeverEnd converts ok, ng and comboMax into
 * coins and points.
 */
using UnityEngine;

public class Fever : MonoBehaviour {

	[SerializeField]
	private bool stopFlag;
	[SerializeField]
	private bool naviFlag;

	[SerializeField]
	private int maxNum;
	[SerializeField]
	private int nowNum;

	[SerializeField]
	private int nowFlickNum;

	[SerializeField]
	private int combo;
	[SerializeField]
	private int comboMax;

	[SerializeField]
	private int timeLimit;

	[SerializeField]
	private int ok;
	[SerializeField]
	private int ng;


	[SerializeField]
	private int[] fCharaIds;

	[SerializeField]
	private UISprite[] fCharaSp;

	[SerializeField]
	private Transform spriteParent;

	[SerializeField]
	private BlowOffCharacter[] bCharaMain;

	[SerializeField]
	private BlowOffCharacter bCharaSub;


	[SerializeField]
	private UILabel nLabel;
	
	[SerializeField]
	private Transform naviBalloon;

	[SerializeField]
	private Transform tutorialPosi;

	[SerializeField]
	private Vector3 posiFix;


	[SerializeField]
	private Animation comboAnime;
	[SerializeField]
	private NumberRight comboNum;
	[SerializeField]
	private Number timer;	


	[SerializeField]
	private float tapStart;

	[SerializeField]
	private BoxCollider myBox;


	[SerializeField]
	private string[] naviTexts;



	void OnEnable(){

		// The enemy stays hidden for the whole fever round.
		SingletonMonoBehaviourFast<GameManager>.Instance.enemy.gameObject.SetActive(false);


		if (SingletonMonoBehaviourFast<GameManager>.Instance.feverTutorialFlag) {

			// During the tutorial the queue appears as black silhouettes; FTutorialEnd turns them
			// white before the round is set up.
			foreach(UISprite sprite in fCharaSp){
				sprite.color = Color.black;
			}

			SingletonMonoBehaviourFast<GameManager>.Instance.navi.gameObject.SetActive(false);
			SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.FeverTutorialStart(FTutorialEnd);
			SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.setFeverTutorialSetting(tutorialPosi.position.y);

		} else {
			FeverSetting();
		}


	}

	void FTutorialEnd(){
		foreach(UISprite sprite in fCharaSp){
			sprite.color = Color.white;
		}

		FeverSetting();
	}

	void FeverSetting(){
		
		// Clears all counters so that re-enabling starts a fresh round.
		nowNum = nowFlickNum = combo = comboMax = ok = ng = 0;

		
		timeLimit = 30;
		timer.setCount(timeLimit);

		
		fCharaIds = new  int[maxNum];
		
		int[] allCanUnlockCharaIds = SingletonMonoBehaviourFast<GameManager>.Instance.getAnlockCharaList();
		int allCanUnlockLength = allCanUnlockCharaIds.Length;

		//クイズキャラに当選キャラをいれる
		for (int i=0; i<maxNum; i++) {
			// Draws with replacement from the unlock list, so the same character can appear more
			// than once in the queue.
			fCharaIds[i] = allCanUnlockCharaIds[Random.Range(0,allCanUnlockLength)];
		}
		

		//3体のfCharaSpにfCharaIdsからスプライト入れていき
		while (nowNum < fCharaSp.Length) {
			fCharaSp [nowNum].spriteName = "chara0"+fCharaIds[nowNum];
			fCharaSp [nowNum].MakePixelPerfect ();
			nowNum++;
		}

		//ブロウオフしていくキャラの初期化
		CreateBlownCharacter();
		
		

		
		
		// ブロウオフキャラにfcharaSp[0]を入れる
		
		bCharaSub.ChangeCharacterSp(fCharaSp[0].spriteName);
		myBox.enabled = true;
		stopFlag = false;
		
		
		nLabel.text = "スワイプでスタートなのね！";
		naviBalloon.gameObject.SetActive(true);
		SingletonMonoBehaviourFast<GameManager>.Instance.navi.OnFly(naviBalloon.position+posiFix, false);

	}

	void CountDown(){
		
		// Runs once per second after FeverStart. At zero it ends the round the same way OnFrick
		// does when the queue is used up.
		if (timeLimit<=0) {

			CancelInvoke("CountDown");

			fCharaSp[0].spriteName = "clear";		
			fCharaSp[0].MakePixelPerfect ();
			
			
			stopFlag = true;
			myBox.enabled = false;
			
			if(bCharaSub.gameObject.activeSelf){
				bCharaSub.gameObject.SetActive(false);
			}
			comboAnime.gameObject.SetActive(false);
			
			SingletonMonoBehaviourFast<GameManager>.Instance.dManager.ShowFeverEndDialog();
		} else {
			// naviFlag flips every tick, so the navi text changes every other second.
			timer.setCount(--timeLimit);
			if(naviFlag){
				nLabel.text = naviTexts[Random.Range(0,naviTexts.Length)];
			}
			naviFlag = !naviFlag;
		}
	}



	/// <summary>
	/// スワイプ開始時にexcuteをさせる
	/// </summary>
	/// <param name="isDown">押下時はマウスのx座標を"tapStart"に保存</param>
	void OnPress(bool isDown){
		
		if (stopFlag) {
			return;
		}
		
		if (isDown) {
			tapStart = Input.mousePosition.x;
			
		} else {
			//もしスワイプの長さが25px以上なら答え合わせする
			if (Mathf.Abs(tapStart - Input.mousePosition.x)>=25) {

				// direction is true when the release x is greater than the press x (a right
				// swipe). The answer is correct when direction equals getConfirmPoison for the
				// current character.
				bool direction= tapStart - Input.mousePosition.x<0;
				//方向の性質持たせる
				bool confirm = SingletonMonoBehaviourFast<GameManager>.Instance.getConfirmPoison (fCharaIds[nowFlickNum]) == direction;
				// Incremented before OnFrick, so OnFrick sees a count that includes this swipe.
				nowFlickNum++;
				
				
				// Locks input until CreateBlownCharacter readies the next character.
				stopFlag = true;
				OnFrick (direction, confirm);
				
				
			}
		}
	}
	void OnFrick(bool direction, bool answer){
		
		Combo(answer);
		bCharaSub.BlownOff (direction, answer);	
		
		// While queue entries remain, a pooled character and a shifted queue are prepared;
		// otherwise the round ends early.
		if( nowFlickNum < maxNum ){
			CreateBlownCharacter();
			ChangeSpriteCharacter();
		}else{
			
			CancelInvoke("CountDown");
			
			
			fCharaSp[0].spriteName = "clear";		
			fCharaSp[0].MakePixelPerfect ();
			
			stopFlag = true;
			myBox.enabled = false;
			
			if(bCharaSub.gameObject.activeSelf){
				bCharaSub.gameObject.SetActive(false);
			}
			comboAnime.gameObject.SetActive(false);
			
			SingletonMonoBehaviourFast<GameManager>.Instance.dManager.ShowFeverEndDialog();
		}
		
		// nowFlickNum is 1 only after the first swipe, so the timer and fever BGM start on the
		// first answer rather than on enable.
		if (nowFlickNum == 1) {
			FeverStart();
		}
		
		
	}

	
	void FeverStart(){

		nLabel.text = "考え中....";
		InvokeRepeating("CountDown",1,1);
		SingletonMonoBehaviourFast<GameManager>.Instance.ChangeBGM (GameManager.PlayAudio.fever , true);
	}
	
	//フィーバー終了時に"EndFever"を呼ぶ
	public void FeverEnd(){
		
		int result = 0;
		int bounus = 0;
		// Example: ok 10, comboMax 5, ng 2 gives a base of 500, plus 500*5/100 = 25, minus
		// 500*2/100 = 10, for 515 coins and 515/10 = 51 points. These divisions are integer
		// divisions done before FloorToInt.
		int metamo = ok * 50;
		result = metamo;

		
		result += Mathf.FloorToInt( metamo*comboMax/100 );// 連続正解数 comboMax
		result -= Mathf.FloorToInt( metamo*ng/100 );// 間違い ng
		bounus = Mathf.FloorToInt( result/10 );// ポイント計算
		
		SingletonMonoBehaviourFast<GameManager>.Instance.addCoin (result);
		SingletonMonoBehaviourFast<GameManager>.Instance.addPoint (bounus);
		

		SingletonMonoBehaviourFast<GameManager>.Instance.dManager.ShowFeverResultDialog ( nowFlickNum , ok , ng , comboMax , ng , result , bounus );
		SingletonMonoBehaviourFast<GameManager>.Instance.EndFever ();
	}


	void Combo(bool success){
		if (success) {
			ok++;
			comboAnime.gameObject.SetActive(true);
			combo++;
			comboNum.setNumber(combo);
			comboAnime.Play ();
			// comboMax keeps the best streak even after a miss resets combo to 0.
			if (comboMax < combo) {
				comboMax = combo;
			}
		} else {
			ng++;
			combo = 0;
			comboAnime.gameObject.SetActive(false);
		}
	}
	
	
	//ブロウオフキャラは消える、"fCharaSp"のキャラを1つずつ左へずらして入れていく
	void ChangeSpriteCharacter(){
		
		// Each slot takes the sprite of the slot to its right, so the front slot shows the next
		// character.
		for (int i = 0; i < fCharaSp.Length - 1; i++) {
			fCharaSp [i].spriteName = fCharaSp[i+1].spriteName;
			fCharaSp [i].MakePixelPerfect ();
		}
		
		nowNum++;
		// Example: with 3 slots and maxNum 10, swipes load queue entries 3 through 9 into the last
		// slot. Once nowNum reaches 11, that slot becomes "clear".
		if (nowNum > maxNum) {
			fCharaSp [fCharaSp.Length - 1].spriteName = "clear";
		} else {
			fCharaSp [fCharaSp.Length - 1].spriteName = "chara0"+fCharaIds[nowNum-1];
		}
		// Hands the new front sprite to the freshly pooled character so it matches the slot it
		// replaces.
		bCharaSub.ChangeCharacterSp (fCharaSp [0].spriteName);
		fCharaSp [fCharaSp.Length - 1].MakePixelPerfect ();

		
	}
	
	
	//キャラを作る元 メインキャラをオブジェクトプールから持ち出し初期化
	void CreateBlownCharacter(){
		// Takes an idle character, resets it to the local origin and reopens input.
		bCharaSub= getChara ();
		bCharaSub.gameObject.SetActive (true);
		bCharaSub.transform.localPositionXY (0, 0);
		stopFlag = false;
		
	}
	
	//オブジェクトプール
	BlowOffCharacter getChara(){
		// Returns the first inactive pooled character; if all are active, it reuses element 0.
		foreach(BlowOffCharacter cha in bCharaMain){
			if(!cha.gameObject.activeSelf){
				return cha;
			}
		}
		return bCharaMain[0];
	}


	
	
	
	
	
}
