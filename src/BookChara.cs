/*
 * Reveals a character once by tinting every sprite in mySprites white; showFlag makes later calls
 * return at once.
 */
using UnityEngine;

public class BookChara : MonoBehaviour {

    [SerializeField]
    bool showFlag;
    [SerializeField]
    public SpriteRenderer[] mySprites;

    public void ShowCharacter()
    {
        if (showFlag) {
            return;
        }
        showFlag = true;
        foreach (SpriteRenderer myChara in mySprites) {
            myChara.color = Color.white;
        }
    }
}
