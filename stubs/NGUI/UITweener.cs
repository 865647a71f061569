// Stand-in for NGUI's UITweener: a linear tween from 0 to 1 or back over `duration` seconds, advanced in Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    public bool ignoreTimeScale = true;

    private float mFactor;

    private float mDirection = 1f;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); Sample(); }
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float step = duration > 0f ? delta / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + step * mDirection);
        Sample();
        if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
        {
            enabled = false;
        }
    }

    public void PlayForward()
    {
        mDirection = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        mDirection = -1f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection > 0f ? 0f : 1f;
        Sample();
    }

    public virtual void SetStartToCurrentValue()
    {
    }

    private void Sample()
    {
        // This stub passes the factor on linearly; NGUI's UITweener first maps it through its
        // animationCurve.
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}
