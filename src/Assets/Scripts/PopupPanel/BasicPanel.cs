/*
 * Base for popups that play the container's tween forward when enabled and backward on close. The
 * tween's single onFinished callback is sent to the in-hook or the out-hook according to the
 * closing flag. Without a tween both hooks run at once, and by default closing only deactivates
 * the object.
 */
using UnityEngine;

public class BasicPanel : MonoBehaviour
{
	public UIPanel container;
	
	private UITweener _transition;
	private bool _isClosing = false;
	
	protected virtual void OnEnable()
	{
		_isClosing = false;
		
		if(_transition == null && container != null)
		{
			// The tween is looked up and subscribed only once, so enabling the panel again doesn't
			// add OnTransitionFinished a second time.
			_transition = container.GetComponent<UITweener>();
			if(_transition != null)
			{
				_transition.onFinished += new UITweener.OnFinished(OnTransitionFinished);
			}
		}
		
		if(_transition != null)
		{
			_transition.Play(true);
		}
		else
		{
			OnFinishedTransitionIn(null);
		}
	}
	
	protected virtual void Start()
	{
	}
	
	public void ShowTransitionOut()
	{
		if(_isClosing)
		{
			return;
		}
		_isClosing = true;
		
		if(_transition != null)
		{
			_transition.Play(false);
		}
		else
		{
			OnFinishedTransitionOut(null);
		}
	}
	
	private void OnTransitionFinished(UITweener tween)
	{
		if(_isClosing)
		{
			OnFinishedTransitionOut(tween);
		}
		else
		{
			OnFinishedTransitionIn(tween);
		}
	}
	
	protected virtual void OnFinishedTransitionIn(UITweener tween)
	{
	}
	
	protected virtual void OnFinishedTransitionOut(UITweener tween)
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	protected void OnClose(Object sender)
	{
		ShowTransitionOut();
	}
}
