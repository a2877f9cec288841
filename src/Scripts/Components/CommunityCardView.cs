/*
 * A community card that keeps a resting position and, on demand, shows itself, plays its sound and
 * restarts its position tween from the beginning.
 */
using UnityEngine;

public class CommunityCardView : BaseCardView 
{
	private Vector3 _defaultPosition;

	public Vector3 DefaultPosition 
	{
		get {return _defaultPosition;}
		set {_defaultPosition = value;}
	}

	public void SetTweenPositionEnabled()
	{
		NGUITools.SetActive(gameObject, true);
		if (audio != null) 
		{
			audio.Play();
		}

		TweenPosition tween = gameObject.GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.Reset();
			tween.enabled = true;
		}
	}
}
