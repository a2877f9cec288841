/*
 * One tile per online friend. Assigning Data shows the friend's first name, server name and
 * avatar. Join enters the friend's game when both players are on the same server and otherwise
 * tells the player which casino to switch to. Remove sends a delete request to the backend and
 * listens for a single response. A result of 1 drops the friend from BuddyList; any other result
 * shows an error.
 */
using UnityEngine;
using System.Collections;
using SmartFoxClientAPI;

public class OnlineFriendTile : MonoBehaviour {
	
	public UILabel serverLabel;
	public UILabel nameLabel;
	public AvatarView avatar;
	
	public UIButton joinButton;
	public UIButton inviteButton;
	public UIButton removeButton;

	private BuddyData _data;
	
	public BuddyData Data
	{
		get {
			return _data;
		}
		set {
			_data = value;
			
			UpdateView();
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	private void OnDestroy()
	{
		// Drops the response handler in case the tile is destroyed while a remove request is still
		// waiting.
		BackendController.Instance.onModifyBuddyResponse -= OnModifyBuddyResponse;
		if (avatar != null)
		{
			avatar.imageURL = string.Empty;
		}
		_data = null;
	}
	
	private void UpdateView()
	{
		if(_data == null)
		{
			return;
		}
		
		if(nameLabel!=null)
		{
			nameLabel.text = _data.FirstName;
		}
		
		if(serverLabel != null)
		{
			serverLabel.text = _data.ServerName();
		}
	
		if(avatar != null)
		{
			avatar.imageURL = _data.Avatar;
		}
	}
	
	private void OnClickJoin()
	{
		if(_data == null)
		{
			return;
		}
		
		ServerData server = GameParams.Instance.GetBuddyServerById(_data.ServerId);
	
		
		if(server == null)
		{
			return;
		}
		
		// A friend on another server can't be joined from here, so the player gets a message
		// naming that server instead.
		if (server.Id != GameParams.Instance.CurrentServerId) {
			SFSEvent.onAdminMessage ("Please change to (" + server.Name + ") casino to join " + _data.FirstName);
		} else {
			GameParams.Instance.NavigationPath.Add ("MainLobby");
			Hashtable hash = new Hashtable ();
			hash.Add ("_cmd", "br");
			// The extension request carries a username made of the friend's first name, an
			// underscore, the user id and "_0".
			hash.Add ("username", _data.FirstName + "_" + _data.UserId + "_0");
			SmartFox.Connection.SendXtMessage ("texasLogin", "br", hash, "xml");
		}
	}
	
	private void OnClickRemove()
	{
		if(_data == null)
		{
			return;
		}
		// The handler is attached just before sending and removes itself on the first response, so
		// each request is answered once.
		BackendController.Instance.onModifyBuddyResponse += OnModifyBuddyResponse;
		BackendController.Instance.SendMoifyBuddyRequest(_data.UserId, "delete");
	}
	
	private void OnModifyBuddyResponse(int result)
	{
		BackendController.Instance.onModifyBuddyResponse -= OnModifyBuddyResponse;
		// If the tile was cleared or destroyed before the response came back, the result is
		// ignored.
		if(_data == null) return;
		
		if(result == 1)
		{
			BuddyList.Instance.RemoveBuddy(_data.UserId);
		}
		else
		{
			SFSEvent.onAdminMessage("Error! You cannot remove " + _data.FirstName);
		}
	}
}
