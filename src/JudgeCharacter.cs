/*
 * Shows a copy of a character's sprites, flies it through three points, then hides it and plays a
 * particle where it lands. Call setSprites first, because activating the object resets its
 * position and scale through OnEnable; then call TweenMove.
 */
using UnityEngine;
using DG.Tweening;

public class JudgeCharacter : MonoBehaviour {
	[SerializeField]
	private Transform myTrans;
	[SerializeField]
	private Transform    childTrans;
	[SerializeField]
	private SpriteRenderer[] mySprites;

	void OnEnable() {
		OnReset ();
	}

	/// <summary>
	/// sps must hold at least as many entries as mySprites, since it is read index by index.
	/// </summary>
	public void setSprites(SpriteRenderer[] sps) {
		for(int i = 0; i < mySprites.Length; i++) {
			mySprites [i].gameObject.SetActive (sps [i].gameObject.activeSelf);
			mySprites [i].sprite = sps [i].sprite;
		}
		gameObject.SetActive (true);
	}

	void OnReset() {
		myTrans.localPositionXY (0f, 0f);
		childTrans.setScaleXY (1f);
	}

	/// <summary>
	/// vec needs three points: three 0.65s legs give 1.95s under one InQuint ease, while the child
	/// shrinks from 1.2s to 1.7s, before arrival.
	/// </summary>
	public void TweenMove(Vector3[] vec) {
		Sequence sequence = DOTween.Sequence ().OnComplete (OnFinish);
		sequence.Append (myTrans.DOMove (vec[0], 0.65f));
		sequence.Append (myTrans.DOMove (vec[1], 0.65f));
		sequence.Append (myTrans.DOMove (vec[2], 0.65f));
		sequence.SetEase (Ease.InQuint).Play ();
		childTrans.DOScale (0.2f, 0.5f).SetDelay(1.2f).SetEase (Ease.Linear);
	}

	void OnFinish() {
		gameObject.SetActive (false);
		SingletonMonoBehaviourFast<GameManager>.Instance.effecManager.FeverOkParticle (myTrans.position);
	}
}
