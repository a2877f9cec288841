/*
 * Popup with a settable message. Close plays its exit transition, while the connect button marks
 * the store unsynchronized, flags a login swap and loads the Login scene.
 */
using UnityEngine;
using SmartFoxClientAPI.Data;
using SmartFoxClientAPI;

public class FacebookConnectPanel : BasicPanel
{
	public UILabel messageLabel;
	
	private string _message = string.Empty;
	
	public string Message
	{
		get { return _message; }
		set 
		{
			_message = value; 
			UpdateView();
		}
	}
	
	private void UpdateView()
	{
		if(messageLabel != null)
		{
			messageLabel.text = _message;
		}
	}
	
	private void OnClickClose()
	{
		ShowTransitionOut();
	}
	
	private void OnClickFBConnect()
	{
		// With this false, BuyChipsPanel will request the product list again instead of using the
		// old one.
		StoreController.Instance.IsSyncronized = false;
		GameParams.Instance.IsSwappingLogin = true;
		
		Application.LoadLevel("Login");
	}
	
	protected override void OnFinishedTransitionOut(UITweener tween)
	{
		base.OnFinishedTransitionOut(tween);
		NGUITools.Destroy(gameObject);
	}
}
