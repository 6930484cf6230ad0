// Stand-in for the NGUI interface kit: widgets keep their values (nothing is drawn), buttons run
// their onClick list on NGUI's OnClick message only while enabled, tweens set their end value.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;
    public EventDelegate(Callback callback) { this.callback = callback; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
    public bool applyGradient;
    public Color gradientBottom = Color.white;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
    public Color defaultColor = Color.white, hover = Color.white, pressed = Color.white, disabledColor = Color.white;

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIGrid : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector2 clipOffset;
}

public class UITweener : MonoBehaviour
{
    /// <summary>
    /// Does nothing here; NGUI moves the tween back to its start.
    /// </summary>
    public void ResetToBeginning() { }
}

public class TweenAlpha : UITweener
{
    public float to = 1f;

    /// <summary>Sets the alpha of the panel or widget on that object to its end value.</summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        // The duration is ignored: the end alpha is applied at once, where NGUI fades over that
        // time.
        TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        tween.to = alpha;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null) panel.alpha = alpha;
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null) widget.alpha = alpha;
        tween.enabled = true;
        return tween;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay)
    {
        // The delay is ignored too; NGUI waits for it before fading.
        return Begin(go, duration, alpha);
    }
}

public class TweenPosition : UITweener { }

public class TweenScale : UITweener { }
