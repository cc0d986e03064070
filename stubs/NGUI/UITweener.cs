// Stand-in for NGUI 2's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenColor, TweenAlpha): each
// moves its value from `from` to `to` over `duration` seconds of game time (after `delay`), shaped by `method`.
// A Once tween then turns itself off and calls eventReceiver's callWhenFinished and onFinished; Loop and PingPong
// go on until they are turned off.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener iTween);

	public Method method;
	public Style style;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mWait;
	float mFactor;
	float mDirection = 1f;

	protected void Update()
	{
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= Time.deltaTime; return; }
		mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f || mFactor < 0f)
			{
				mFactor = Mathf.Clamp01(mFactor > 1f ? 2f - mFactor : -mFactor);
				mDirection = -mDirection;
			}
		}
		else if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)
		{
			Sample(mDirection > 0f ? 1f : 0f);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			if (onFinished != null) onFinished(this);
			return;
		}
		Sample(mFactor);
	}

	// Turns the tween on, running towards `to` (forward) or back towards `from`.
	public void Play(bool iForward)
	{
		mDirection = iForward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the way it runs, delay included.
	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection > 0f ? 0f : 1f;
		Sample(mFactor);
	}

	void Sample(float iFactor)
	{
		float aValue = iFactor;
		switch (method)
		{
			case Method.EaseIn: aValue = 1f - (float)Math.Cos(iFactor * Math.PI * 0.5); break;
			case Method.EaseOut: aValue = (float)Math.Sin(iFactor * Math.PI * 0.5); break;
			case Method.EaseInOut: aValue = 0.5f - 0.5f * (float)Math.Cos(iFactor * Math.PI); break;
			case Method.BounceIn: aValue = 1f - Bounce(1f - iFactor); break;
			case Method.BounceOut: aValue = Bounce(iFactor); break;
		}
		OnUpdate(aValue);
	}

	// Falls to 1 and bounces back three times, each bounce smaller.
	static float Bounce(float iT)
	{
		if (iT < 1f / 2.75f) return 7.5625f * iT * iT;
		if (iT < 2f / 2.75f) { iT -= 1.5f / 2.75f; return 7.5625f * iT * iT + 0.75f; }
		if (iT < 2.5f / 2.75f) { iT -= 2.25f / 2.75f; return 7.5625f * iT * iT + 0.9375f; }
		iT -= 2.625f / 2.75f;
		return 7.5625f * iT * iT + 0.984375f;
	}

	// Applies the value at iFactor (0 = from, 1 = to).
	protected abstract void OnUpdate(float iFactor);

	// The object's tween of that kind (added if it has none), restarted from the beginning, once, with no callbacks.
	protected static T Begin<T>(GameObject iGo, float iDuration) where T : UITweener
	{
		T aTween = iGo.GetComponent<T>();
		if (aTween == null) aTween = iGo.AddComponent<T>();
		aTween.mStarted = false;
		aTween.mFactor = 0f;
		aTween.mDirection = 1f;
		aTween.duration = iDuration;
		aTween.style = Style.Once;
		aTween.eventReceiver = null;
		aTween.callWhenFinished = null;
		aTween.onFinished = null;
		aTween.enabled = true;
		return aTween;
	}

	// A tween of no duration is at its end at once.
	protected void EndIfInstant()
	{
		if (duration <= 0f) { Sample(1f); enabled = false; }
	}

	// The colour that TweenColor and TweenAlpha change: the object's widget's, else its renderer's material's.
	protected Color tint
	{
		get
		{
			UIWidget aWidget = GetComponent<UIWidget>();
			if (aWidget != null) return aWidget.color;
			Renderer aRenderer = renderer;
			return aRenderer != null ? aRenderer.material.color : Color.white;
		}
		set
		{
			UIWidget aWidget = GetComponent<UIWidget>();
			if (aWidget != null) aWidget.color = value;
			else if (renderer != null) renderer.material.color = value;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float iFactor) { transform.localPosition = from * (1f - iFactor) + to * iFactor; }

	public static TweenPosition Begin(GameObject iGo, float iDuration, Vector3 iPos)
	{
		TweenPosition aTween = Begin<TweenPosition>(iGo, iDuration);
		aTween.from = aTween.transform.localPosition;
		aTween.to = iPos;
		aTween.EndIfInstant();
		return aTween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float iFactor) { transform.localScale = from * (1f - iFactor) + to * iFactor; }

	public static TweenScale Begin(GameObject iGo, float iDuration, Vector3 iScale)
	{
		TweenScale aTween = Begin<TweenScale>(iGo, iDuration);
		aTween.from = aTween.transform.localScale;
		aTween.to = iScale;
		aTween.EndIfInstant();
		return aTween;
	}
}

// from/to are Euler angles.
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float iFactor)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), iFactor);
	}

	public static TweenRotation Begin(GameObject iGo, float iDuration, Quaternion iRot)
	{
		TweenRotation aTween = Begin<TweenRotation>(iGo, iDuration);
		aTween.from = aTween.transform.localRotation.eulerAngles;
		aTween.to = iRot.eulerAngles;
		aTween.EndIfInstant();
		return aTween;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float iFactor) { tint = from * (1f - iFactor) + to * iFactor; }

	public static TweenColor Begin(GameObject iGo, float iDuration, Color iColor)
	{
		TweenColor aTween = Begin<TweenColor>(iGo, iDuration);
		aTween.from = aTween.tint;
		aTween.to = iColor;
		aTween.EndIfInstant();
		return aTween;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float iFactor)
	{
		Color aColor = tint;
		aColor.a = from * (1f - iFactor) + to * iFactor;
		tint = aColor;
	}
}
