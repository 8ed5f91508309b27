/*
 * Shows an integer as a row of digit sprites whose placement follows how many digits are actually
 * shown, shifted according to pivot. Awake clones the first child into figureLength sprites,
 * converts pivot to a fraction, and shows debugNum. setNumber writes the ones digit into slot 0
 * and clears the rest. Only when the digit count changes does it re-lay every child leftward from
 * 0 and shift the used ones by that fraction.
 */
using UnityEngine;
using System.Linq;

public class SavingNumber : MonoBehaviour {

	public enum Pivot{
		Left,
		Center,
		Right,
	}

	[SerializeField] Pivot pivot;
	[SerializeField] float pivotOffset;
	[SerializeField] UISprite num;
	[SerializeField] string prefix;
	[SerializeField] float width;
	[SerializeField] float padding;
	[SerializeField] int debugNum;
	[SerializeField] int figureLength;
	[SerializeField] int tempNum;
	[SerializeField] int tempCount;
	[SerializeField] UISprite[] nums;
	[SerializeField] int max;

	// Use this for initialization
	void Awake () {
		num = transform.GetChild (0).GetComponent<UISprite>();
		width = num.width;
		if (figureLength > 0) {
			string temp = null;
			for (int i = 0; i < figureLength; i++) {
				temp += "9";
			}
			max = int.Parse (temp);
		}

		nums = new UISprite[figureLength];
		nums [0] = num;
		for (int i = 1; i < figureLength; i++) {
			GameObject clone = Instantiate (num.gameObject) as GameObject;
			clone.name = i + "";
			// setNumber positions children by GetChild(i). That lines up with nums[i] only while
			// the first sprite is child 0 and the clones follow in order.
			clone.transform.parent = this.transform;
			clone.transform.setScaleXYZ(1);
			nums [i] = clone.GetComponent<UISprite> ();
		}

		// Overrides the serialized pivotOffset with the Lerp fraction: 0, 0.5 or 1.
		switch (pivot) {
		case Pivot.Left:
			pivotOffset = 0f;
			break;
		case Pivot.Center:
			pivotOffset = 0.5f;
			break;
		case Pivot.Right:
			pivotOffset = 1f;
			break;
		}

		// -1 matches no digit count, so the first setNumber always does the layout.
		tempCount = -1;
		setNumber (debugNum);
	}

	public void setNumber(int number){
		number = Mathf.Min (max, number);

		string numberStr = number.ToString ();
		int len = 0;
		foreach (char n in numberStr.Reverse()) {
			nums[len++].spriteName = prefix + n + "";
		}

		// changeCount is the index of the highest used slot, one less than the digit count.
		int changeCount = len - 1;
		while(len < figureLength){
			nums [len++].spriteName = "clear";
		}

		// Layout reruns only when the digit count changes.
		if (tempCount == changeCount) {
			return;
		}
		tempCount = changeCount;

		for (int i = 0; i < figureLength; i++) {
			// Resets every child to -(width + padding) * i, so slot 0 sits at 0 and higher digits
			// extend left.
			transform.GetChild(i).localPositionXYZ (-( (width + padding) * i ), 0, 0);
		}
		// Example with width 20, padding 2 and 3 digits: the slots sit at 0, -22 and -44. Center
		// gives an offset of -22, shifting them to 22, 0 and -22. Pivot.Left leaves them
		// unchanged, and Pivot.Right moves them to 44, 22 and 0.
		float offset = Mathf.Lerp (0, transform.GetChild (changeCount).localPosition.x, pivotOffset);
		// Only the used slots are shifted; cleared slots stay at their reset positions.
		for (int i = 0; i <= changeCount; i++) {
			transform.GetChild (i).addLocalPositionX( -offset);
		}
	}
}
