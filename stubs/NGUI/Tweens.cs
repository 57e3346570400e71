// Small working replacement for NGUI 3.x's tweens (UITweener, TweenPosition, TweenScale,
// TweenRotation, TweenAlpha), written from the game's calls. A tween waits `delay` seconds, then moves
// its factor between 0 and 1 over `duration` seconds (Time.deltaTime per Update), samples from/to at
// that factor, and at the end disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    bool mForward = true;
    bool mStarted;
    float mWait;

    protected void Update()
    {
        float dt = Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0f)
        {
            mWait -= dt;
            return;
        }
        float step = duration > 0f ? dt / duration : 1f;
        mFactor += mForward ? step : -step;
        if (mForward ? mFactor >= 1f : mFactor <= 0f)
        {
            mFactor = mForward ? 1f : 0f;
            OnUpdate(mFactor);
            // The play ends: the tween switches itself off, then the finished callbacks run.
            mStarted = false;
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    // Plays from the current factor towards 1.
    public void PlayForward()
    {
        Play(true);
    }

    // Plays from the current factor back towards 0.
    public void PlayReverse()
    {
        Play(false);
    }

    void Play(bool forward)
    {
        mForward = forward;
        if (!enabled)
        {
            // A stopped tween waits its delay again; a running one keeps going.
            mStarted = false;
            enabled = true;
        }
    }

    // Back to the start of the current direction, applied at once; the delay starts over.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);

    protected static Vector3 Mix(Vector3 from, Vector3 to, float factor)
    {
        return from * (1f - factor) + to * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Mix(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Mix(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = Mix(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = from * (1f - factor) + to * factor;
        }
    }
}
