// Stands in for NGUI's tweens (NGUI 2.x): UITweener, TweenPosition, TweenAlpha. They advance by Time.deltaTime
// each frame and, when done, call onFinished and then callWhenFinished on eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public float delay = 0f;
	public float duration = 1f;
	// Receives callWhenFinished with the tween (the stand-in uses the tween's own object when none is set).
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	void Start()
	{
		Update();
	}

	// Plays once, linearly, from 0 to 1 (or back when played backwards).
	void Update()
	{
		float time = Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime)
			return;
		mFactor += amountPerDelta * Time.deltaTime;
		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			if (onFinished != null)
				onFinished(this);
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			if (!string.IsNullOrEmpty(callWhenFinished) && receiver != null)
				receiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
				enabled = false;
		}
		else
			OnUpdate(mFactor);
	}

	// Plays towards the end (forward) or back towards the start.
	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
			mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	// Back to the start of the current direction, applied at once; plays again once enabled.
	public void Reset()
	{
		mStarted = false;
		mFactor = mAmountPerDelta < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

// Fades the panel on its object, or else the first widget on or under it.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		float alpha = Mathf.Lerp(from, to, factor);
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = alpha;
			return;
		}
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null)
			widget.alpha = alpha;
	}
}
