/*
 * A seat-bound player card whose tween callbacks mark it open after the deal or destroy it after a
 * fold.
 */
using UnityEngine;

public class PlayerCardView : BaseCardView 
{
	private int _sitNum = -1;

	public int SitNum 
	{
		get {return _sitNum;}
		set {_sitNum = value;}
	}

	public void OnOpenAfterDeal(UITweener tween)
	{
		if (tween != null) {
			// Unsubscribing makes the handler run once per tween.
			tween.onFinished -= OnOpenAfterDeal;
		}
		IsOpen = true;
	}

	public void OnDestroyAfterFold(UITweener tween)
	{
		if (gameObject != null) {
			NGUITools.Destroy(gameObject);
		}
	}
}
