/*
 * Runs one mushroom judgement. OnEnable loads the character, rank and correct answer from
 * GameManager and starts alternating navi and enemy chatter. The player then swipes the character
 * left or right, and Result compares the swipe with the answer once the character object goes
 * inactive. Start turns the marker transforms into fixed world positions for the tweens and
 * destroys the markers. tweenFlag allows one swipe per enable, and in the tutorial a right swipe
 * is refused. The outcome goes to GameManager.EndJudge along with a correct or miss particle.
 */
using UnityEngine;
using System.Collections;

public class Judge : MonoBehaviour {

	[SerializeField]
	private JudgeCharacter chara;
	[SerializeField]
	private Book book;

	[SerializeField]
	private UISprite rank;

	[SerializeField]
	private UILabel cLabel;

	[SerializeField]
	private UILabel nLabel;
	[SerializeField]
	private UILabel eLabel;

	[SerializeField]
	private Transform naviBalloon;
	[SerializeField]
	private Transform enemyBalloon;
	[SerializeField]
	private Vector3 posiFix;

	[SerializeField]
	[Multiline (3)]
	private string[] charaWords;

	[SerializeField]
	[Multiline (5)]
	private string[] naviTexts;

	[SerializeField]
	[Multiline (5)]
	private string[] enemyTexts;

	[SerializeField]
	[Multiline (5)]
	private string[] naviTexts1;

	[SerializeField]
	[Multiline (5)]
	private string[] naviTexts2;
	[SerializeField]
	[Multiline (5)]
	private string[] naviTexts3;

	[SerializeField]
	private bool naviFlag;

	[SerializeField]
	private bool tweenFlag;

	[SerializeField]
	private bool answer;
	[SerializeField]
	private bool question;

	[SerializeField]
	private Transform[] TransLeft;
	[SerializeField]
	private Transform[] TransRight;

	[SerializeField]
	private Vector3[] TweenLeft;
	[SerializeField]
	private Vector3[] TweenRight;

	[SerializeField]
	private GameObject movePoints;

	void Start(){
		// Copies the marker positions once; the marker arrays are then dropped and their object
		// destroyed, leaving only the Vector3 paths.
		TweenLeft = new Vector3[TransLeft.Length];
		TweenRight = new Vector3[TransRight.Length];
		for (int i = 0; i < TransLeft.Length; i++) {
			TweenLeft [i] = TransLeft [i].position;
		}
		for (int i = 0; i < TransRight.Length; i++) {
			TweenRight [i] = TransRight [i].position;
		}
		TransLeft = null;
		TransRight = null;

		Destroy (movePoints);
	}

	void OnEnable(){
		// Reopens swiping for this judgement.
		tweenFlag = false;
		
		//ナビの状態
		int naviGrowthPercent = (int)SingletonMonoBehaviourFast<GameManager>.Instance.NaviGrowthPercent ();
		// The navi line set follows growth: below 40 uses set 1, 40 to 69 uses set 2, and 70 or
		// more uses set 3. For example, 55 selects naviTexts2.
		if (naviGrowthPercent < 40) {
			naviTexts = naviTexts1;
		
		}else if (naviGrowthPercent < 70) {
			naviTexts = naviTexts2;
		}else {
			naviTexts = naviTexts3;
		}
	
		//キノコの判定ランク
		rank.spriteName = "runk_" + SingletonMonoBehaviourFast<GameManager>.Instance.GetMushRoomRank ();
		
		//キャラクターをセット
		chara.setSprites( book.bCharas[SingletonMonoBehaviourFast<GameManager>.Instance.JudgeNumber].mySprites );
		
		//キノコの正解を取り出す。
		question = SingletonMonoBehaviourFast<GameManager>.Instance.getConfirmPoison();
		
		//キノコの長ゼリフ表示と変数初期化
		cLabel.text = charaWords[SingletonMonoBehaviourFast<GameManager>.Instance.JudgeNumber];
		cLabel.transform.parent.gameObject.SetActive(true);
		
		//チュートリアル中じゃない
		if (!SingletonMonoBehaviourFast<GameManager>.Instance.tutorialFlag) {
			nLabel.text = "考え中....";
			
			// Chatter starts after 2 seconds and repeats every 2 seconds until a swipe cancels it.
			InvokeRepeating ("NaviTalk", 2, 2);
			SingletonMonoBehaviourFast<GameManager>.Instance.navi.OnJudgeMove ( naviBalloon.position+posiFix , true );
			SingletonMonoBehaviourFast<GameManager>.Instance.enemy.OnJudgeMove (enemyBalloon.position+posiFix , false);
			// With naviFlag true, the first NaviTalk shows the navi balloon; the speakers
			// alternate after that.
			naviFlag = true;
			naviBalloon.gameObject.SetActive (true);
			enemyBalloon.gameObject.SetActive (false);
		} else {
			//チュートリアル中
			SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.setJudgeTutorialSetting ( naviBalloon.position.y );
		}
	}
	
	void NaviTalk(){
		if (naviFlag) {
			naviBalloon.gameObject.SetActive(true);
			enemyBalloon.gameObject.SetActive(false);
			nLabel.text = naviTexts [Random.Range (0, naviTexts.Length)];
		} else {
			naviBalloon.gameObject.SetActive(false);
			enemyBalloon.gameObject.SetActive(true);
			eLabel.text = enemyTexts [Random.Range (0, enemyTexts.Length)];
		}
		naviFlag = !naviFlag;
	}
	void OnDrag(Vector2 delta){
		
		if (tweenFlag) {
			return;				
		}
		
		// Only a single drag step wider than 50 on x counts as a swipe.
		if (Mathf.Abs (delta.x) > 50) {
			
			tweenFlag = true;
			OnSwipe (delta.x > 0);
		}
	}
	void OnSwipe(bool right){
		
		if (SingletonMonoBehaviourFast<GameManager>.Instance.tutorialFlag) {
			
			//テキストの提示
			if (right) {
				// In the tutorial a right swipe is not taken as an answer; input reopens and the
				// tutorial shows its text instead.
				tweenFlag = false;
				SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.StartBigFont();
				return;
			} else {
				chara.TweenMove (TweenLeft);	
			}	

		} else {
			//左から右へ入れ替えをする時
			if (right) {
				chara.TweenMove (TweenRight);	

			} else {
				
				chara.TweenMove (TweenLeft);
			}
		}
		// A right swipe is taken as answer true, to be matched against question.
		answer = right;
		cLabel.transform.parent.gameObject.SetActive (false);
		CancelInvoke ("NaviTalk");
		StartCoroutine ("Result");
		
	}

	IEnumerator Result(){
		
		// Polls once per second until the character object is inactive, then judges.
		while (chara.gameObject.activeSelf) {
						yield return new WaitForSeconds(1);
		}
		
		Debug.Log("Result");
		
		if (SingletonMonoBehaviourFast<GameManager>.Instance.tutorialFlag) {
			SingletonMonoBehaviourFast<GameManager>.Instance.tutorial.EndJudgeTutorial();
		}
		
		// A matching swipe counts as correct.
		if (question == answer) {
			SingletonMonoBehaviourFast<GameManager>.Instance.effecManager.CorrectParticle (SingletonMonoBehaviourFast<GameManager>.Instance.pageNum);
			SingletonMonoBehaviourFast<GameManager>.Instance.EndJudge (true);

		} else {
			SingletonMonoBehaviourFast<GameManager>.Instance.effecManager.MissParticle (SingletonMonoBehaviourFast<GameManager>.Instance.pageNum);
			SingletonMonoBehaviourFast<GameManager>.Instance.EndJudge(false);
		}

	}

}
