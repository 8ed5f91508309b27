/*
 * Launches a character sideways with a single horizontal impulse. When it enters a trigger tagged
 * Finish, it plays a success or miss particle chosen by the stored answer, stops and deactivates
 * itself. ChangeCharacterSp swaps its sprite and lets it be launched again.
 */
using UnityEngine;

public class BlowOffCharacter : MonoBehaviour {

    // =======================================================
    [SerializeField]
    bool Flag;

    [SerializeField]
    bool Answer;

    // =======================================================
    [SerializeField]
    float power;

    // =======================================================
    [SerializeField]
    UISprite mySp;

    [SerializeField]
    Rigidbody2D myRigid;

    // =======================================================
    public void ChangeCharacterSp(string name)
    {
        Flag = false;
        mySp.spriteName = name;
        mySp.MakePixelPerfect();
    }
    public void BlownOff(bool right, bool answer)
    {
        // Flag lets BlownOff act once per character; only ChangeCharacterSp clears it, so repeated
        // calls before that are ignored.
        if (Flag) {
            return;
        }
        Answer = answer;
        Flag = true;
        // The impulse has magnitude power along x: right gives +power, otherwise -power, with no
        // vertical part.
        if (right) {
            myRigid.AddForce(new Vector2(power, 0.0f), ForceMode2D.Impulse);
        }
        else {
            myRigid.AddForce(new Vector2(-power, 0.0f), ForceMode2D.Impulse);
        }
    }

    // =======================================================
    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.tag.Equals("Finish")) {
            // Answer, stored at launch, picks the ok or miss particle, which is placed at the
            // Finish collider's position.
            if (Answer) {
                SingletonMonoBehaviourFast<GameManager>.Instance.effecManager.FeverOkParticle(collider.transform.position);
            }
            else {
                SingletonMonoBehaviourFast<GameManager>.Instance.effecManager.FeverMissParticle(collider.transform.position);
            }
            myRigid.velocity = Vector3.zero;
            gameObject.SetActive(false);
        }
    }
}
