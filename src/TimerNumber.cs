/*
 * Formats a count of seconds as hours, minutes and seconds separated by 'c', and shows each
 * character as a sprite. Characters are written in reverse, so nums[0] gets the last seconds
 * digit.
 */
using UnityEngine;
using System.Linq;

public class TimerNumber : MonoBehaviour {

    [SerializeField] UISprite[] nums;
    [SerializeField] string prefix;
    [SerializeField] int debug;
    [SerializeField] int numLength;

    void Start () {
        numLength = nums.Length;
        setNumber (debug);
    }

    public void setNumber(int number){
        string str;
        // For example, 3725 gives hour 1, min 2 and sec 5, which becomes "1c02c05". Hours are not
        // padded, so ten or more hours adds a character, and nums needs one sprite per character.
        int hour = number / 3600;
        int min = (number % 3600) / 60;
        int sec = (number % 60);

        if (hour == 0) {
            str = string.Format ("{0:0}c{1:00}c{2:00}", 0,min,sec);
        } else {
            str = string.Format ("{0:0}c{1:00}c{2:00}", hour,min,sec);
        }

        int len = 0;
        foreach (char n in str.Reverse()) {
            nums[len++].spriteName = prefix + n + "";
        }
    }
}
