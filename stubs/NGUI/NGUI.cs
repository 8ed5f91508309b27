// Stand-in for NGUI, the UI widget library: widgets, buttons with their onClick lists, inputs, scroll
// views and EventDelegate. Nothing is drawn; the widgets keep the state the game sets.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;

    public void MakePixelPerfect() { }
    public void SetDimensions(int w, int h) { width = w; }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
    // The stand-in's colliders have no size, so there is nothing to fit.
    public void ResizeCollider() { }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
    public string defaultText = "";
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Setting the normal sprite shows it on the button's own sprite.
    public string normalSprite
    {
        set
        {
            var sprite = GetComponent<UISprite>();
            if (sprite) sprite.spriteName = value;
        }
    }

    public bool isEnabled
    {
        get
        {
            var box = GetComponent<BoxCollider>();
            return enabled && (!box || box.enabled);
        }
    }

    // Shows the button as usable or greyed out after its collider was switched.
    public void OnEnabled()
    {
        var sprite = GetComponent<UISprite>();
        if (sprite) sprite.color = isEnabled ? Color.white : Color.gray;
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public void Execute() { callback(); }

    public static void Add(List<EventDelegate> list, Callback call)
    {
        foreach (var d in list) if (d.callback == call) return;
        list.Add(new EventDelegate(call));
    }

    public static bool Remove(List<EventDelegate> list, Callback call)
    {
        return list.RemoveAll(d => d.callback == call) > 0;
    }

    // Runs the list in order; a delegate that removes itself does not make the next one be skipped.
    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count;)
        {
            var d = list[i];
            d.Execute();
            if (i < list.Count && list[i] == d) i++;
        }
    }
}

public static class NGUITools
{
    public static float soundVolume = 1f;
}
