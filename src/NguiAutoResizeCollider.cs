/*
 * Each time the object is enabled, refits the label's collider and then resets the scroll view's
 * position.
 */
using UnityEngine;

public class NguiAutoResizeCollider : MonoBehaviour {

    [SerializeField] UILabel label;
    [SerializeField] UIScrollView sview;

    void OnEnable(){
        label.ResizeCollider ();
        sview.ResetPosition ();
    }

}
