/*
 * Low-balance alert with two exits. Buy Chips raises onShowBuyChipsPanel and then closes; Close
 * only closes. The object is destroyed when the closing transition ends.
 */
using UnityEngine;

public class LowBalanceAlertPanel : BasicPanel {
	
	public delegate void OnShowBuyChipsPanelDelegate();
	public event OnShowBuyChipsPanelDelegate onShowBuyChipsPanel;
	
	void OnClickBuyChips()
	{
		if (onShowBuyChipsPanel != null) onShowBuyChipsPanel();
		ShowTransitionOut();
	}
	
	void OnClickClose()
	{
		ShowTransitionOut();
	}
	
	protected override void OnFinishedTransitionOut(UITweener tween)
	{
		base.OnFinishedTransitionOut(tween);
		
		NGUITools.Destroy(gameObject);
	}
}
