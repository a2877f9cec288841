/*
 * Runs a fade driven by a child TweenAlpha. FadeIn moves alpha from 1 to 0 and FadeOut from 0 to
 * 1, each over two seconds. When the tween ends, onComplete fires and the object destroys itself,
 * so each instance completes one fade.
 */
using UnityEngine;

public class FadePanel : MonoBehaviour 
{
	public delegate void OnCompleteDelegate();
	
	public event OnCompleteDelegate onComplete;
	
	private const float _DURATION = 2.0f;
	
	private TweenAlpha _tweenAlpha;
	
	private void Awake()
	{
		// Requiers TweenAlpha component
		_tweenAlpha = gameObject.GetComponentInChildren<TweenAlpha>();
		
		if(_tweenAlpha != null)
		{
			_tweenAlpha.duration = _DURATION;
	
			_tweenAlpha.onFinished += new UITweener.OnFinished(OnFadeFinished);
		}
	}
	
	private void OnEnable()
	{
		// Do nothing
	}
	
	private void OnDestroy()
	{
		if(_tweenAlpha != null)
		{
			_tweenAlpha.onFinished -= new UITweener.OnFinished(OnFadeFinished);
			_tweenAlpha = null;
		}
	}
	
	private void OnFadeFinished(UITweener tween)
	{
		if(onComplete != null)
		{
			onComplete();
		}
		
		NGUITools.Destroy(gameObject);
	}
	
	public void FadeIn()
	{
		if(_tweenAlpha != null)
		{
			_tweenAlpha.from = 1.0f;
			_tweenAlpha.to = 0.0f;
			// Reset rewinds the tween so the new run starts from the value just set in from.
			_tweenAlpha.Reset();
			_tweenAlpha.enabled = true;
		}
	}
	
	public void FadeOut()
	{
		if(_tweenAlpha != null)
		{
			_tweenAlpha.from = 0.0f;
			_tweenAlpha.to = 1.0f;
			_tweenAlpha.Reset();
			_tweenAlpha.enabled = true;
		}
	}
}
