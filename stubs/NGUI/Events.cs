// Small working replacement for NGUI 3.x's event classes (EventDelegate, UIEventListener, UIButton,
// UIToggle, UIPlayTween), written from the game's calls. The engine stand-in delivers a click by
// calling OnClick() on every enabled MonoBehaviour of the clicked object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    // Inspector-style wiring: a method of a script found by name (private ones included).
    public MonoBehaviour target { get; set; }
    public string methodName { get; set; }
    // Value for a method with one parameter; when null a GameObject parameter gets target.gameObject.
    public object argument { get; set; }

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public EventDelegate(MonoBehaviour target, string methodName, object argument)
    {
        this.target = target;
        this.methodName = methodName;
        this.argument = argument;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return;
        }
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }
        MethodInfo method = Player.FindMethod(target.GetType(), methodName, -1);
        if (method == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + "." + methodName + " not found");
            return;
        }
        object[] args = null;
        ParameterInfo[] ps = method.GetParameters();
        if (ps.Length == 1)
        {
            Type type = ps[0].ParameterType;
            if (argument != null)
            {
                args = new object[] { type.IsInstanceOfType(argument) ? argument : Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture) };
            }
            else if (type == typeof(GameObject))
            {
                args = new object[] { target.gameObject };
            }
            else
            {
                args = new object[] { type.IsValueType ? Activator.CreateInstance(type) : null };
            }
        }
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        foreach (EventDelegate d in list)
        {
            if (d != null && d.mCallback != null && d.mCallback.Equals(callback))
            {
                return d;
            }
        }
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // By index: a callback may add to the list while it runs.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].Execute();
            }
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;
    public VoidDelegate onClick;
    public BoolDelegate onHover;

    protected void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    protected void OnHover(bool isOver)
    {
        if (onHover != null)
        {
            onHover(gameObject, isOver);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}

/// <summary>
/// Empty here, unlike NGUI's UIButtonColor, which tints a target widget as the button is hovered,
/// pressed or disabled.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    string mNormalSprite;
    string mHoverSprite;
    string mPressedSprite;
    string mDisabledSprite;

    // The button shows its normal sprite, so setting it changes the UISprite on the same object.
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sprite = GetComponent<UISprite>();
                if (sprite != null)
                {
                    return sprite.spriteName;
                }
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    public string hoverSprite
    {
        get { return mHoverSprite; }
        set { mHoverSprite = value; }
    }

    public string pressedSprite
    {
        get { return mPressedSprite; }
        set { mPressedSprite = value; }
    }

    public string disabledSprite
    {
        get { return mDisabledSprite; }
        set { mDisabledSprite = value; }
    }

    /// <summary>
    /// Runs onClick even when the button is disabled; NGUI's UIButton only runs it when isEnabled
    /// is true.
    /// </summary>
    protected void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}

public class UIToggle : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    public bool value
    {
        get { return mValue; }
        // Only stores the value and runs onChange, whereas NGUI's UIToggle also shows or hides its
        // active sprite and switches off the other toggles in its group.
        set
        {
            if (mValue != value)
            {
                mValue = value;
                EventDelegate.Execute(onChange);
            }
        }
    }

    protected void OnClick()
    {
        value = !value;
    }
}

public class UIPlayTween : MonoBehaviour
{
    // The object whose tweens play on click; null means this object.
    public GameObject tweenTarget;
    public bool includeChildren;

    /// <summary>
    /// Always plays forward on click, whereas NGUI's UIPlayTween can be set to another trigger or
    /// direction and can reset tweens before playing.
    /// </summary>
    protected void OnClick()
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        foreach (UITweener tween in go.GetComponentsInChildren<UITweener>())
        {
            if (includeChildren || tween.gameObject == go)
            {
                tween.PlayForward();
            }
        }
    }
}
