/*
 * Grows a mushroom in steps on its Soil and handles its pull. When GameManager reports a first
 * release for this mushroomNumber, the Soil handles the pull. Otherwise the mushroom bounces,
 * flies to two GameManager positions and, in OnFinish, is re-tagged, put back in place and
 * reported to the Soil.
 */
using UnityEngine;
using DG.Tweening;

public class MushRoom : MonoBehaviour {
	[SerializeField]
	private float growthRate;

	[SerializeField]
	private Soil mySoil;

	[SerializeField]
	private Transform myTrans;
	
	[SerializeField]
	private CircleCollider2D    myCol;

	[SerializeField]
	private GameObject  placard;

	public void OnPull() {
		if (SingletonMonoBehaviourFast<GameManager>.Instance.getFistRelaseChara (mySoil.mushroomNumber)) {
			myCol.enabled = false;
			mySoil.OnPull ();

		} else {
			// Squash to 0.7 and back, then two 0.35s moves, take 1.0s in total before OnFinish.
			SingletonMonoBehaviourFast<GameManager>.Instance.addReserveCount ();
			this.gameObject.tag = "Untagged";
			Vector3[] vec = SingletonMonoBehaviourFast<GameManager>.Instance.getMovePosition (mySoil.mushroomNumber);
			Sequence sequence = DOTween.Sequence ().OnComplete (OnFinish);
			sequence.Append (myTrans.DOScale (0.7f, 0.15f));
			sequence.Append (myTrans.DOScale (1f, 0.15f));
			sequence.Append (myTrans.DOMove (vec [0], 0.35f));
			sequence.Append (myTrans.DOMove (vec [1], 0.35f));
			sequence.SetEase (Ease.Linear).Play ();

		}
	}

	void OnFinish() {
		// The particle only shows when this Soil's page is the one on screen.
		if (mySoil.pageNumber == SingletonMonoBehaviourFast<GameManager>.Instance.pageNum) {
				SingletonMonoBehaviourFast<GameManager>.Instance.effecManager.FeverOkParticle (myTrans.position);
		}
		this.gameObject.tag = "Mushroom";
		mySoil.OnPullEnd ();
		myCol.enabled = false;
		myTrans.localPositionXY (0f, -0.025f);
	}

	/// <summary>
	/// Starts fresh at scale zero with the placard shown.
	/// </summary>
	public void OnSet() {
		myTrans.setScaleXY (0f);
		placard.SetActive (true);
		this.gameObject.SetActive (true);
	}

	/// <summary>
	/// Restores a saved growth rate directly, skipping the step check.
	/// </summary>
	public void OnSet(float per) {
		growthRate = per;
		myTrans.setScaleXY (growthRate);
		this.gameObject.SetActive (true);
	}

	public void OnReset() {
		growthRate = 0f;
		placard.SetActive (false);
		this.gameObject.SetActive (false);
	}

	public void SetGrowthPercent(float per) {
		// Updates only on a rise of at least 0.1: from 0.3, a value of 0.35 is ignored and 0.4
		// applied.
		if (growthRate + 0.1f <= per) {
			growthRate = per;
			myTrans.setScaleXY (growthRate);
		}
	}

	public void OnComplete() { // 成長完了時の処理
		// Only now can the collider be hit and a pull start.
		myCol.enabled = true;
		myTrans.setScaleXY (1f);
		placard.SetActive (false);
	}
}
