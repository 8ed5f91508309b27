/*
 * Renders an integer as a row of digit sprites. Awake clones the first child sprite into
 * figureLength slots spaced by width plus padding, then fills them through setNumber or setCount
 * depending on countFlag. Slot 0 always receives the ones digit, so digits are written from the
 * least significant end. setNumber blanks the unused high slots with the "clear" sprite, while
 * setCount zero-pads so every slot shows a digit. Both cap the value at max.
 */
using UnityEngine;
using System.Linq;

public class Number : MonoBehaviour {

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
		// width is read from the first child's sprite, overriding any serialized value.
		num = transform.GetChild (0).GetComponent<UISprite>();
		width = num.width;
        // max becomes figureLength nines: a figureLength of 3 builds "999" and parses it to 999.
        // With figureLength 0, max keeps its serialized value.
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
                // Clone i sits at (x0 - (width + padding)) * i, where x0 is the first sprite's x.
                // With x0 = 0, width 20 and padding 2, slot 2 lands at -44, to the left.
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
                clone.transform.localPositionXYZ ((num.transform.localPosition.x - (width + padding)) * i, num.transform.localPosition.y, 0);
                clone.transform.setScaleXYZ(1);
                nums [i] = clone.GetComponent<UISprite> ();
            }

            setNumber (debugNum);
        }
	}
		
	public void setNumber(int number){
        // Values above max are clamped: 1234 with figureLength 3 shows 999.
        number = Mathf.Min (max, number);

        string numberStr = number.ToString ();
        int len = 0;
        // Reversing puts the ones digit first. For 42, slot 0 gets prefix + "2" and slot 1 gets
        // prefix + "4".
        foreach (char n in numberStr.Reverse()) {
            nums[len++].spriteName = prefix + n + "";
        }
        // Higher slots left unused get the "clear" sprite, so 42 in three slots blanks slot 2.
        while (len < figureLength) {
            nums [len++].spriteName = "clear";
        }
	}

    public void setCount(int number){
        number = Mathf.Min (max, number);

        // The "d" format pads with leading zeros to figureLength digits, so 42 with figureLength 4
        // becomes "0042" and every slot shows a digit.
        string numberStr = number.ToString ("d" + figureLength);
        int len = 0;
        foreach (char n in numberStr.Reverse()) {
            nums[len++].spriteName = prefix + n + "";
        }
    }
}
