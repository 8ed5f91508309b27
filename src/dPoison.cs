/*
 * While the panel is enabled, once per second it shows GameManager's detoxTime on a TimerNumber
 * and closes the current dialog when that value reaches zero.
 */
using UnityEngine;

public class dPoison : MonoBehaviour {
    [SerializeField]
    TimerNumber detoxTime;

    void OnEnable()
    {
        InvokeRepeating("countDown", 1.0f, 1.0f);
    }

    void OnDisable()
    {
        CancelInvoke("countDown");
    }

    void countDown() {
        detoxTime.setNumber(SingletonMonoBehaviourFast<GameManager>.Instance.detoxTime);
        // 時間になったら、終了ダイアログウィンドウが勝手に閉じるよう、オフセット
        if (SingletonMonoBehaviourFast<GameManager>.Instance.detoxTime == 0) {
            SingletonMonoBehaviourFast<GameManager>.Instance.dManager.HideDialog();
        }
    }
}
