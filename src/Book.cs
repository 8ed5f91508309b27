/*
 * Runs a character collection screen. On enable it shows unlocked characters and hides game-world
 * objects. The player can then open one character's detail panel, play a conversation loaded from
 * a JSON text resource, or share an image to a social service. selectNumber, set by
 * ShowCharacterDetail, is the index that the detail, talk and posting code all read, so a
 * character must be selected before TalkStart or the share handlers run. mReleaseFlag is set in
 * ShowCharaDetail and later picks the image and message to post.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using SocialConnector;
using UnityEngine;

// 図鑑機能クラス.
public class Book : MonoBehaviour {
	#region SerializeField
	[SerializeField] private int selectNumber;
	[SerializeField] private bool mReleaseFlag;
	[SerializeField] private bool sReleaseFlag;
	
	/// <summary>
	/// Set in Start; Unity calls OnEnable before Start on the first activation, so only that first
	/// enable repositions the lineUP children.
	/// </summary>
	[SerializeField] private bool startFlag;
	[SerializeField] public BookChara[] bCharas;
	[SerializeField] private GameObject lineUP;
	[SerializeField] private GameObject detail;
	[SerializeField] private GameObject talk;
	[SerializeField] private Number lockNumber;
	[SerializeField] private Transform table1;
	[SerializeField] private Transform table2;
	[SerializeField] private Transform table3;
	[SerializeField] private GameObject lockFrame;
	
	[SerializeField] private UISprite dImage;
	[SerializeField] private UISprite dRank;
	[SerializeField] private UILabel dName;
	[SerializeField] private UILabel dLabel;
	[SerializeField] private string[] dNameText;
	[SerializeField] [Multiline] private string[] dText;
	[SerializeField] private BoxCollider talkCol;
	
	[SerializeField] private UIButton talkBtn;
	[SerializeField] private int talkNum;
	[SerializeField] private int endNum;
	[SerializeField] private int[] talkSubNums;
	
	[SerializeField] private UISprite talkMain;
	[SerializeField] private UISprite talkSub;
	[SerializeField] private string subName;
	[SerializeField] private UILabel talkName;
	[SerializeField] private UILabel talkMessage;
	[SerializeField] private Color gray;
	[SerializeField] private List<TalkData> talkData;
	
	[SerializeField] private ServiceType type;
	[SerializeField] private string text;
	#endregion
	
	// 初期化.
	void Start (){
		startFlag = true;
	}
	
	// 有効化時起動関数.
	void OnEnable (){
		// アンロックされているキャラクターを表示する.
		for (int i = 0; i < 8; i++){
			if(GameManager.Instance.anlockConfirmChara(i)){
				bCharas[i].ShowCharacter();
			}
		}
		
		Debug.Log("Book OnEnable");
		GameManager.Instance.soilSPs.SetActive(false);
		GameManager.Instance.navi.gameObject.SetActive(false);
		GameManager.Instance.enemy.gameObject.SetActive(false);
		GameManager.Instance.MoveReset();
		GameManager.Instance.tables.transform.localPositionY(-0.165f);
		
		if (!startFlag){
			// Children 0–1 are moved to table1's height, 2–4 to table2 and 5–7 to table3, then
			// each is shifted down by the same local offset.
			foreach(int n in Enumerable.Range(0, 8)){
				switch (n) {
				case 0:
				case 1:
					lineUP.transform.GetChild(n).positionY(table1.position.y);
					lineUP.transform.GetChild(n).addLocalPositionY(-13.76f);
					break;
				case 2:
				case 3:
				case 4:
					lineUP.transform.GetChild(n).positionY(table2.position.y);
					lineUP.transform.GetChild(n).addLocalPositionY(-13.76f);
					break;
				case 5:
				case 6:
				case 7:
					lineUP.transform.GetChild(n).positionY(table3.position.y);
					lineUP.transform.GetChild(n).addLocalPositionY(-13.76f);
					break;
				}
			}
		}
	}
	
	// 無効化時起動関数.
	void OnDisable (){
		
		Debug.Log("Book OnDisable");
		GameManager.Instance.soilSPs.SetActive(true);
		GameManager.Instance.tables.transform.localPositionY(0.0f);
	}
	
	// 詳細参照関数.
	public void SelectCharacterDetail (string num){
		// Takes the index as text from the UI; a non-numeric string makes int.Parse throw.
		ShowCharacterDetail(int.Parse(num));
	}
	
	
	// キャラ詳細参照関数.
	public void ShowCharacterDetail (int num){
		selectNumber = num;
		lineUP.SetActive(false);
	    
		ShowCharaDetail();
		
		GameManager.Instance.BookDetailBg();
	}
	
	// キャラ詳細を閉じる関数.
	public void CloseDetail (){
		lineUP.SetActive(true);
		detail.SetActive(false);
		
		GameManager.Instance.DefaultBg();
	}
	
	
	// キャラの詳細を表示する.
	void ShowCharaDetail (){
		// ロック中のキャラクター情報表示
		int tCount = GameManager.Instance.getRelaseCharaCount(selectNumber);
		// A count of 100 or more unlocks the full illustration and the talk button.
		if(tCount >= 100){
			mReleaseFlag = true;
		}else{
			mReleaseFlag = false;
		}
		
		// Sprite names are the index with a leading zero, e.g. selectNumber 3 gives "03".
		dImage.spriteName = "0" + selectNumber;
		dImage.MakePixelPerfect();
		
		dRank.spriteName = "runk_" + GameManager.Instance.GetMushRoomRank(selectNumber);
		dRank.MakePixelPerfect();
		
		// 未入手のキャラはネームと説明を伏字で表記する.
		if(tCount == 0){
			dName.text = "???";
			dLabel.text = "?????";
		}else{
			dName.text = dNameText[selectNumber];
			dLabel.text = dText[selectNumber];
		}
		
			
		detail.SetActive(true);
		
		if(mReleaseFlag){
			talkCol.enabled = true;
			lockFrame.SetActive(false);
			dImage.color = Color.white;
		}
		else{
			talkCol.enabled = false;
			lockFrame.SetActive(true);
			dImage.color = Color.black;
			// Shows how many more are needed, e.g. tCount 40 displays 60.
			lockNumber.setCount(Mathf.Max(100 - tCount, 0));
		}
		
		talkBtn.OnEnabled();
	}
	
	// 会話開始関数.
	public void TalkStart (){
		talkNum = 0;
		
		talk.SetActive(true);
		detail.SetActive(false);
			
		// Must run before InitTalk, which reads talkData[0].
		LoadTalkData();
		InitTalk();
				
		GameManager.Instance.BookTalkBg();
	}
	
	// 会話終了関数.
	public void TalkEnd (){
		talk.SetActive(false);
		detail.SetActive(true);
		talkData.Clear();
        // The list is dropped after each conversation; TalkStart loads it again.
        talkData = null;

		GameManager.Instance.BookDetailBg();
	}
	
	// 会話初期化.
	void InitTalk (){
		
		// ロック中のキャラはネームを伏字で表記.
		var tCount = GameManager.Instance.getRelaseCharaCount(talkData[talkNum].sub);
		// The partner's name is revealed once its count is above zero, but it is only highlighted
		// at 100 or more.
		if(tCount > 0){
			subName = dNameText[talkData[talkNum].sub];
		}else{
			subName = "???";
		}
		
		// サブキャラが解放済みなら灰色、未解放なら黒で表示.
		if(tCount >= 100){
			sReleaseFlag = true;
			talkSub.color = Color.gray;
		}else{
			sReleaseFlag = false;
			talkSub.color = Color.black;
		}
		
		talkMain.color = Color.white;
		talkMain.spriteName = "0" + selectNumber;
		talkMain.MakePixelPerfect();
		
		talkSub.spriteName = "0" + talkData[talkNum].sub;
		talkSub.MakePixelPerfect();
		
		if(talkData[talkNum].mainFlag){
			talkName.text = dNameText[selectNumber];
		}else{
			talkName.text = subName;
		}
		
		talkMessage.text = talkData[talkNum].message;
		// NextTalk compares against this to know when the conversation ends.
		endNum = talkData.Count;
	}
	
	// 次の会話
	public void NextTalk (){
		talkNum++;
		if(talkNum < endNum){
				
			if(talkData[talkNum].mainFlag){
				talkName.text = dNameText[selectNumber];
				talkMain.color = Color.white;
				// When the main character speaks, the partner is dimmed to the custom gray only if
				// it is released; a locked partner stays black.
				if(sReleaseFlag){
					talkSub.color = gray;
				}
			}else{
				talkName.text = subName;
				talkMain.color = gray;
				// When the partner speaks, the main character is dimmed and a released partner
				// turns white.
				if(sReleaseFlag){
					talkSub.color = Color.white;
				}
			}
			
			talkMessage.text = talkData[talkNum].message;
		}else{
			TalkEnd();
		}
	}
	
	// キャラクター会話読み込み.
	private void LoadTalkData (){
		
		var tCharaName = "talk" + selectNumber;
		
		// Uses the locked script variant when the conversation partner for this character has a
		// count of zero.
		var tCount = GameManager.Instance.getRelaseCharaCount(talkSubNums[selectNumber]);
		TextAsset ta = null;
		if(tCount > 0){
			ta = Instantiate(Resources.Load("Talks/" + tCharaName)) as TextAsset;
		}else{
			ta = Instantiate(Resources.Load("Talks_lock/" + tCharaName)) as TextAsset;
		}
		
		var json = ta.text;
		
		talkData = new List<TalkData>();
		// The resource must hold a JSON array of objects with sub, mainFlag and message fields.
		talkData.AddRange(JsonMapper.ToObject<TalkData[]>(json));
	}
	
	// Twitter書込関数.
	public void OnTwitter (){
		text = string.Format("\n▼ ダウンロード\n【AppStore】 {0}\n【GooglePlay】 {1}\n", GameManager.Instance.iPhoneURL,GameManager.Instance.AndroidURL);
		type = ServiceType.Twitter;
		// The coroutine is started by name, so the string must match the PostMessage method name.
		StartCoroutine("PostMessage");
	}
	
	// FaceBook書込関数.
	public void OnFaceBook (){
		text = string.Format("\n▼ ダウンロード\n【AppStore】 {0}\n【GooglePlay】 {1}\n", GameManager.Instance.iPhoneURL,GameManager.Instance.AndroidURL);
		type = ServiceType.Facebook;
		StartCoroutine("PostMessage");
	}
	
	// SNSメッセージ書込関数
	private IEnumerator PostMessage() {
		
		// 投稿する画像の保存先を決める
		string filePath = null;
		if(mReleaseFlag){
			// Caches the image in persistent storage, e.g. locked character 2 uses "/02_lock.png".
			filePath = Application.persistentDataPath + string.Format("/0{0}.png", selectNumber);
		}else{
			filePath = Application.persistentDataPath + string.Format("/0{0}_lock.png", selectNumber);
		}
		// Copies the image from streaming assets only when no cached file exists; later shares
		// reuse the file.
		if (!File.Exists( filePath )){
			WWW www = null;
			if(mReleaseFlag){
				www = new WWW(Application.streamingAssetsPath + string.Format("/0{0}.png", selectNumber));
			}else{
				www = new WWW(Application.streamingAssetsPath + string.Format("/0{0}_lock.png", selectNumber));
			}
			
			yield return www;
			
			File.WriteAllBytes (filePath, www.bytes);
			www.Dispose ();
		}
		
		if(mReleaseFlag){
			// The URL argument is empty because the store links are already in text.
			SocialConnector.SocialConnector.PostMessage (type, String.Format("キノコが擬人化！？{0}", text), string.Empty, filePath);
		}else{
			SocialConnector.SocialConnector.PostMessage (type, String.Format("キノコが擬人化！？\nキノコを収穫してイラストを解放しよう！{0}", text), string.Empty, filePath);
		}
	}
}

// トークデータ
[Serializable]
public class TalkData {
	/// <summary>
	/// Index of the partner character; mainFlag true means the selected main character speaks the
	/// line.
	/// </summary>
	public int sub;
	public bool mainFlag;
	public string message;
}
