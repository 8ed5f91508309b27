/*
 * Switches game sound on or off through GameManager and swaps the on and off sprites to match.
 */
using UnityEngine;

public class Setting : MonoBehaviour
{
    [SerializeField]
    private UISprite on;
    [SerializeField]
    private UISprite off;

    void Start()
    {
        SwitchSound();
    }
    public void ChangeSound()
    {
        GameManager.Instance.ChangeSound();
        SwitchSound();
    }
    private void SwitchSound()
    {
        // Reapplies the current flag each time, so Start also restores the saved state.
        if (GameManager.Instance.soundFlag)
        {
            GameManager.Instance.SoundON();
            on.spriteName = "sound_on_2";
            off.spriteName = "sound_off_1";
        }
        else
        {
            GameManager.Instance.SoundOFF();
            on.spriteName = "sound_on_1";
            off.spriteName = "sound_off_2";
        }
    }
}
