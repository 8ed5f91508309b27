/*
 * Same digit-sprite row as Number, but in the setNumber mode the clones are laid out to the right
 * of the first sprite. Digits are also written in reading order, so the value is left-aligned with
 * blank slots trailing. When countFlag is set, the layout and setCount instead match Number: slot
 * 0 is the ones digit and the slots extend to the left. Values are capped at max, which is
 * figureLength nines.
 */
using UnityEngine;
using System.Linq;

public class NumberRight : MonoBehaviour {

	[SerializeField] UISprite num;
	[SerializeField] string prefix;
	[SerializeField] float width;
	[SerializeField] float padding;
	[SerializeField] int debugNum;
    [SerializeField] bool countFlag;
	[SerializeField] int figureLength;
	[SerializeField] UISprite[] nums;
	[SerializeField] int max;

	// Use this for initialization
	void Awake () {
		num = transform.GetChild (0).GetComponent<UISprite>();
		width = num.width;
        // Builds max as figureLength nines; for example, 4 gives 9999.
        if (figureLength > 0) {
            string temp = null;
            for (int i = 0; i < figureLength; i++) {
                temp += "9";
            }
            max = int.Parse (temp);
        }
        if (countFlag) {
            nums = new UISprite[figureLength];
            nums [0] = num;
            for (int i = 1; i < figureLength; i++) {
                GameObject clone = Instantiate (num.gameObject) as GameObject;
                clone.transform.parent = this.transform;
                // Count layout steps to the left, at (x0 - (width + padding)) * i, as in Number.
                clone.transform.localPositionXYZ ((num.transform.localPosition.x - (width + padding)) * i, num.transform.localPosition.y, 0);
                clone.transform.setScaleXYZ(1);
                nums [i] = clone.GetComponent<UISprite> ();
            }
            setCount (debugNum);
        } else {
            nums = new UISprite[figureLength];
            nums [0] = num;
            for (int i = 1; i < figureLength; i++) {
                GameObject clone = Instantiate (num.gameObject) as GameObject;
                clone.transform.parent = this.transform;
                // Rightward layout: with x0 = 0, width 20 and padding 2, slot 2 lands at +44.
                clone.transform.localPositionXYZ ((num.transform.localPosition.x +(width + padding)) * i, num.transform.localPosition.y, 0);
                clone.transform.setScaleXYZ(1);
                nums [i] = clone.GetComponent<UISprite> ();
            }
            setNumber (debugNum);
        }
	}

	public void setNumber(int number){
        number = Mathf.Min (max, number);

		string numberStr = number.ToString ();
		int len = 0;
		// No reversal here. For 42, slot 0 gets the 4 and slot 1 the 2, matching the left-to-right
		// layout.
		foreach (char n in numberStr) {
			nums[len++].spriteName = prefix + n + "";
		}
		// Trailing slots on the right get the "clear" sprite.
		while(len < figureLength){
			nums [len++].spriteName = "clear";
		}
	}

    public void setCount(int number){
        number = Mathf.Min (max, number);

        // Zero-padded and reversed, so slot 0 is the ones digit. For 7 with figureLength 3, "007"
        // fills the slots right to left.
        string numberStr = number.ToString ("d" + figureLength);
        int len = 0;
        foreach (char n in numberStr.Reverse()) {
            nums[len++].spriteName = prefix + n + "";
        }
    }
}
