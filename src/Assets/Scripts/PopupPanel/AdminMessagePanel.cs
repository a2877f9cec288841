/*
 * Pops up a server message, or a fixed reconnect text while IsConnectionLost is set, and either
 * setter rewrites the label at once. OK closes the panel, which then destroys itself, or after a
 * lost connection reloads the login level.
 */
using UnityEngine;

public class AdminMessagePanel : BasicPanel
{
	public UILabel messageLabel;
	
	private string _message = string.Empty;
	private bool _isConnectionLost = false;
	
	public string Message
	{
		get { return _message; }
		set
		{
			_message = value;
			UpdateView();
		}
	}
	
	public bool IsConnectionLost
	{
		get { return _isConnectionLost; }
		set
		{
			_isConnectionLost = value;
			UpdateView();
		}
	}
	
	private void UpdateView()
	{
		if(messageLabel != null)
		{
			// The lost-connection text wins over any message, whether it was set before or after.
			messageLabel.text = _isConnectionLost ? "Connection to poker server is lost!\nPress OK to reconnect..." : _message;
		}
	}
	
	private void OnClickOk()
	{
		if(_isConnectionLost)
		{
			StoreController.Instance.IsSyncronized = false;
			Application.LoadLevel("Login");
			return;
		}
		
		ShowTransitionOut();
	}
	
	protected override void OnFinishedTransitionOut(UITweener tween)
	{
		base.OnFinishedTransitionOut(tween);
		NGUITools.Destroy(gameObject);
	}
}
