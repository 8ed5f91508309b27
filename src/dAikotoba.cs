/*
 * Dialog panel that sends the typed text to GameManager.ConfirmAikotoba and shows the returned
 * string in place of the input view.
 */
using UnityEngine;

public class dAikotoba : MonoBehaviour {

    [SerializeField]
    GameObject aikotoba;
    [SerializeField]
    GameObject result;
    [SerializeField]
    UILabel resultLabel;
    [SerializeField]
    UIInput myInput;

    /// <summary>
    /// Each enable returns the panel to the input view and resets the input to its default text.
    /// </summary>
    void OnEnable()
    {
        result.SetActive(false);
        aikotoba.SetActive(true);
        myInput.value = myInput.defaultText;
    }

    public void OnSubmit()
    {
        ShowResult(SingletonMonoBehaviourFast<GameManager>.Instance.ConfirmAikotoba(myInput.value));
    }
    public void ShowResult(string text)
    {
        result.SetActive(true);
        aikotoba.SetActive(false);
        resultLabel.text = text;
    }
}
