/*
 * Drives the home screen. It shows box counts, box maxima and item badges from GameManager, runs a
 * one-second timer that brings the enemy on stage, and turns taps into actions. Update forwards to
 * OnTapObject unless GameManager's notTapFlag or tutorialFlag, or this object's tutorialFlag, is
 * set. A press remembers the tag under the pointer, holding over a mushroom pulls it, and a
 * release acts only when it lands on the tag it started on. ShowOkBoxSell and ShowNgBoxSell open
 * the sell view and set notTapFlag, which HideBoxSell clears again.
 */
using UnityEngine;

public class Home : MonoBehaviour {

	[SerializeField]
	private bool startFlag;
    [SerializeField]
	public bool tutorialFlag;

    [SerializeField]
    public bool poisonTstartFlag;

	[SerializeField]
	private Camera mainCamera;

	[SerializeField]
	private BadgeNumber[] badgeNums;

	//正解ボックスの値を設定
	[SerializeField]
	private Number okNumber;
	//不正解ボックスの値を設定
	[SerializeField]
	private Number ngNumber;

	//正解ボックスの最大値を設定
	[SerializeField]
	private Number okMax;
	//不正解ボックスの最大値を設定
	[SerializeField]
	private Number ngMax;

	//各ボックスに振り分ける
	[SerializeField]
	private Sell sell;

	[SerializeField]
	public bool enemyState;
	[SerializeField]
	private int enemyTime;
	[SerializeField]
	private int maxEnemyTime;

	[SerializeField]
	private string colTag;


    [SerializeField]
    private Transform tutorialArrow;

    [SerializeField]
    private Transform tutorialPosi;



	void OnEnable(){

        if(startFlag){
		    ChangeBadgeNumber ();
            // In the tutorial only the badges refresh; ads, navi movement and the enemy are
            // skipped.
            if(SingletonMonoBehaviourFast<GameManager>.Instance.tutorialFlag){
                return;
            }
            //広告出す
            SingletonMonoBehaviourFast<GameManager>.Instance.CheckUnityAds();

            SingletonMonoBehaviourFast<GameManager>.Instance.navi.OnHomeMove();
            if(SingletonMonoBehaviourFast<GameManager>.Instance.naviPoisonCheck){
                SingletonMonoBehaviourFast<GameManager>.Instance.naviDetox();
            }

            // An already summoned enemy is moved back home; otherwise the countdown resumes. The
            // IsInvoking check keeps a second repeating call from doubling the countdown speed.
            if (enemyState) {
                SingletonMonoBehaviourFast<GameManager>.Instance.enemy.OnHomeMove();
            } else if (!IsInvoking ("callEnemy")) {
                InvokeRepeating ("callEnemy", 1, 1);
            }

            if(SingletonMonoBehaviourFast<GameManager>.Instance.CheckPoisonTutorial()){
                poisonTstartFlag = true;
                tutorialArrow.gameObject.SetActive(true);
            }
        }
	}

	void Start () {
		startFlag = true;
		ChangeBoxNumbers ();
		ChangeBoxMaxNumbers ();
        ChangeBadgeNumber ();
	}

	public void startCallEnemy(){
		if (!IsInvoking ("callEnemy")) {
			InvokeRepeating ("callEnemy", 1, 1);
		}
	}

	void callEnemy(){
		
		// When the count hits zero it is refilled from maxEnemyTime. With 30, the next enemy comes
		// 30 ticks after the countdown is restarted by startCallEnemy or OnEnable.
		enemyTime--;
		if (enemyTime == 0) {
			
			CancelInvoke("callEnemy");
			
			enemyState = true;
			enemyTime = maxEnemyTime;
			
			// If home is hidden, the enemy is not moved now; enemyState makes the next OnEnable
			// bring it.
			if(gameObject.activeSelf){
				SingletonMonoBehaviourFast<GameManager>.Instance.enemy.OnHomeMove ();
			}
			
		}
	}

	public void ChangeBoxNumbers(){
		// Does nothing before Start has run; Start calls this method itself.
		if (!startFlag) {
			return;
		}

		okNumber.setNumber (SingletonMonoBehaviourFast<GameManager>.Instance.okBoxCount);
		ngNumber.setNumber (SingletonMonoBehaviourFast<GameManager>.Instance.ngBoxCount);
	}

	public void ChangeBoxMaxNumbers(){
		if (!startFlag) {
			return;
		}
		okMax.setNumber (SingletonMonoBehaviourFast<GameManager>.Instance.okMax);
		ngMax.setNumber (SingletonMonoBehaviourFast<GameManager>.Instance.ngMax);
	}

	public void ChangeBadgeNumber(){
		for (int num=0; num<badgeNums.Length; num++) {
			badgeNums[num].setBadgeNumber( SingletonMonoBehaviourFast<GameManager>.Instance.getItemCount(num) );
		}
	}

	void Update () {
		if (SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag || SingletonMonoBehaviourFast<GameManager>.Instance.tutorialFlag) {
			return;	
		}
		if (tutorialFlag) {
			return;	
		}
		OnTapObject();
	}
	void OnTapObject(){


		// マウスクリック開始
		if (Input.GetMouseButtonDown(0)) {
			// A circle of radius 0.01 at the pointer's world position acts as a point hit test.
			Collider2D col = Physics2D.OverlapCircle( mainCamera.ScreenToWorldPoint(Input.mousePosition) , 0.01f );
			if(col){
				colTag = col.tag;
			}else{
				colTag = null;
			}
		}
		// マウス長押し
		if (Input.GetMouseButton(0)) {
			Collider2D col = Physics2D.OverlapCircle( mainCamera.ScreenToWorldPoint(Input.mousePosition) , 0.01f );
			// A pull fires during the hold and clears colTag, so releasing the same press triggers
			// nothing else.
			if(col && col.tag.Equals ("Mushroom")){

				colTag = null;
				// A full box shows a dialog. The other two checks block the pull without a dialog
				// here.
				if(SingletonMonoBehaviourFast<GameManager>.Instance.confirmBoxFull()){
					SingletonMonoBehaviourFast<GameManager>.Instance.dManager.ShowBoxFullDialog();
					return;
				}
				if (SingletonMonoBehaviourFast<GameManager>.Instance.confirmNextFever ()) {
					return;
				}
                if(SingletonMonoBehaviourFast<GameManager>.Instance.confirmBoxFullDiff()){
                    return;
                }
				
				//キノコを引っこ抜いてキノコ審判へ action
				col.gameObject.SendMessage ("OnPull");
				return;
			}
		}
		
		// マウスを離したとき
		if (Input.GetMouseButtonUp(0)) {
			// While a dialog frame is open, releases do nothing.
			if (SingletonMonoBehaviourFast<GameManager>.Instance.dManager.frameObj.activeSelf) {
				return;
			}
			
			//クリックされた場所を、世界中の座標に変換
			Collider2D col = Physics2D.OverlapCircle( mainCamera.ScreenToWorldPoint(Input.mousePosition) , 0.01f );
			if(col){
				// Requiring col.tag == colTag means a press that started elsewhere and was dragged
				// onto the enemy does not count.
				if( col.tag.Equals("Enemy") && col.tag == colTag){	
					//敵の起動を止める
					enemyState = false;
                    //敵のアクション
					SingletonMonoBehaviourFast<GameManager>.Instance.enemy.OnTap ();
					return;	
				}
				if(col.tag.Equals("Navi") && col.tag == colTag){
					if(SingletonMonoBehaviourFast<GameManager>.Instance.confirmNextFever()){
						return;
					}
					SingletonMonoBehaviourFast<GameManager>.Instance.showNaviDialog();
					return;
				}
				if(col.tag.Equals("Soil") && col.tag == colTag){
					if(SingletonMonoBehaviourFast<GameManager>.Instance.confirmNextFever()){
						return;
					}
                    if(SingletonMonoBehaviourFast<GameManager>.Instance.confirmBoxFullDiff()){
                        return;
                    }

					col.gameObject.SendMessage ("OnSoil");
					return;
				}
			}
		}
	}

	public bool checkSellActive(){
		return sell.gameObject.activeSelf;
	}

	//各ボックスのakuを表示する 解毒のアレ
	public void ShowOkBoxSell(){
		// Ignores the call while taps are already blocked, such as when a sell view is open.
		if(SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag){
            return;
        }
		
		SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag = true;
		sell.okFlag = true;
		sell.gameObject.SetActive (true);
		SingletonMonoBehaviourFast<GameManager>.Instance.VanishSoilState ();
	}

    //各ボックスのakuを表示する 投獄のアレ
	public void ShowNgBoxSell(){
		if(SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag){
            return;
        }

        //チュートリアル中は動かさないよホーム
        if(poisonTstartFlag){
            tutorialFlag = true;
            CancelInvoke("callEnemy");

            tutorialArrow.gameObject.SetActive(false);
            SingletonMonoBehaviourFast<GameManager>.Instance.enemy.gameObject.SetActive(false);

            SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.setFeverTutorialSetting( tutorialPosi.position.y );
            SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.PoisonTutorialStart();
        }

		SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag = true;
		sell.okFlag = false;
		sell.gameObject.SetActive (true);
		SingletonMonoBehaviourFast<GameManager>.Instance.VanishSoilState ();
	}

    //全部のダイアログでYesのメソッド
	public void HideBoxSell(){
		// Reopens taps, refreshes the box counts in GameManager, then redraws the numbers from
		// them.
		SingletonMonoBehaviourFast<GameManager>.Instance.notTapFlag = false;
		SingletonMonoBehaviourFast<GameManager>.Instance.updateBoxCount ();
		sell.gameObject.SetActive (false);
		ChangeBoxNumbers ();
	}

	public void MissTapGuard(){

		// Clears the pending press so the next release does not act on what was under it.
		if(gameObject.activeSelf){
			colTag = null;
		}
	}

}
