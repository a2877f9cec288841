using UnityEngine;

public class FadePanel : MonoBehaviour 
{
	public delegate void OnCompleteDelegate();
	
	public event OnCompleteDelegate onComplete;
	
	private const float _DURATION = 2.0f;
	
	private TweenAlpha _ta;
	
	private void Awake()
	{
		// Requiers TweenAlpha component
		_ta = gameObject.GetComponentInChildren<TweenAlpha>();
		
		if(_ta != null)
		{
			_ta.duration = _DURATION;
	
			_ta.onFinished += new UITweener.OnFinished(OnFadeFinished);
		}
	}
	
	private void OnEnable()
	{
		// Do nothing
	}
	
	private void OnDestroy()
	{
		if(_ta != null)
		{
			_ta.onFinished -= new UITweener.OnFinished(OnFadeFinished);
			_ta = null;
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
		if(_ta != null)
		{
			_ta.from = 1.0f;
			_ta.to = 0.0f;
			_ta.Reset();
			_ta.enabled = true;
		}
	}
	
	public void FadeOut()
	{
		if(_ta != null)
		{
			_ta.from = 0.0f;
			_ta.to = 1.0f;
			_ta.Reset();
			_ta.enabled = true;
		}
	}
}
