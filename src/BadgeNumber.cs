/*
 * Shows a number on a badge sprite through a Number component, and widens the badge and shifts two
 * digit children once the value has more than one digit. Repeated values are skipped.
 */
using UnityEngine;

public class BadgeNumber : MonoBehaviour {

    [SerializeField] Number myNum;
    [SerializeField] Transform myTrans;
    [SerializeField] int tempNum;

    [SerializeField] UISprite badge;
    [SerializeField] bool digitFlag;

    public void setBadgeNumber(int number){
        // tempNum caches the last value shown, so a repeat call does nothing. Whatever tempNum
        // holds at start also makes a first call with that value a no-op.
        if(tempNum == number){
            return;
        }

        myNum.setNumber (number);

        // Values up to 9 (negatives included) give a 34-wide badge with child 0 centred. Larger
        // values give 44 wide, with children 0 and 1 at +6 and -6.
        if (number <= 9) {
            badge.width = 34;
            myTrans.GetChild (0).localPositionX (0);
        } else {
            badge.width = 44;
            myTrans.GetChild (0).localPositionX (6);
            myTrans.GetChild (1).localPositionX (-6);
        }

        tempNum = number;
    }
}
