/*
 * Holds one scratch prize. Prize sets the dollar label and IsWinning is a flag for the caller.
 * Open marks the pad open, disables its collider so it takes no more clicks, and replays the
 * cover's fade.
 */
using UnityEngine;


public class ScratchPad : MonoBehaviour {
	public delegate void OnClickDelegate(ScratchPad pad);
	public event OnClickDelegate onClick = null;
	
	public UILabel prizeLabel;
	public UISprite cover;
	
	
	private double _prize = 0;
	private bool _isWinning = false;
	private bool _isOpen = false;
	
	public double Prize
	{
		get { return _prize; }
		set
		{
			_prize = value;
			
			if (prizeLabel != null)
				prizeLabel.text =  "$" + Utility.NumberFormatRound(_prize);
		}
	}
	
	public bool IsWinning
	{
		get { return _isWinning; }
		set { _isWinning = value; }
	}
	
	public bool IsOpen
	{
		get { return _isOpen; }
	}
	
	void Start ()
	{
		
	}

	private void OnClickPad()
	{
		if (onClick != null)
			onClick(this);
	}
	
	public void Open()
	{
		_isOpen = true;
		
		Collider coll = gameObject.GetComponent<Collider>();
		if (coll != null)
			coll.enabled = false;
		
		if (cover != null)
		{
			TweenAlpha ta = cover.gameObject.GetComponent<TweenAlpha>();
			if (ta != null)
			{
				// Reset rewinds the tween so the fade starts from its beginning each time.
				ta.Reset();
				ta.enabled = true;
			}
		}
	}
}
