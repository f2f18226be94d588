// Stand-in for the NGUI plug-in: widgets, labels, sprites, buttons, event listeners, the UI camera and
// root, the text input and the tweens. No atlas and no drawing: a sprite is its name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1;
    // Nothing to size without an atlas.
    public void MakePixelPerfect() { }
}

// Calls a method of the target by name, private too.
public class EventDelegate
{
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        foreach (EventDelegate d in onClick.ToArray()) d.Execute();
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);
    public BoolDelegate onPress;

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }
}

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }

    // Delivers an input message to an active object.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj);
    }
}

// Scales its object so that one local unit is one screen pixel.
public class UIRoot : MonoBehaviour
{
    void Awake()
    {
        transform.localScale = Vector3.one * (2f / Screen.height);
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

// Runs in Update from its start to its end, or back, then disables itself.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor;
    float direction = 1;

    void Update()
    {
        factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
        Sample(factor);
        if (direction > 0 ? factor >= 1 : factor <= 0) enabled = false;
    }

    public void PlayForward() { Play(1); }

    public void PlayReverse() { Play(-1); }

    void Play(float direction)
    {
        this.direction = direction;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = direction > 0 ? 0 : 1;
        Sample(factor);
    }

    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    protected override void Sample(float factor) { GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float factor) { transform.localEulerAngles = Vector3.Lerp(from, to, factor); }
}
