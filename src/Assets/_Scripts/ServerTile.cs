/*
 * Displays one server's name and sprite, refreshed whenever Data is set. On click it either
 * reports that the player is already on that server, or stores its id as the current server, marks
 * the store unsynchronized and reloads the Login scene.
 */
using UnityEngine;
using SmartFoxClientAPI;

public class ServerTile : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite picture;
	
	
	private ServerData _data;
	public ServerData Data
	{
		get { return _data; }
		set
		{
			_data = value;
			UpdateView();
		}
	}
	
	protected void OnDestroy()
	{
		_data = null;
	}
	
	private void UpdateView()
	{
		if(null == _data) return;
		
		if(nameLabel != null)
		{
			nameLabel.text = _data.Name;
		}
		
		if(picture != null)
		{
			picture.spriteName = _data.SpriteName();
		}
	}
	
	private void OnClickServer()
	{
		if(_data != null)
		{
			if(_data.Id == GameParams.Instance.CurrentServerId)
			{
				SFSEvent.onAdminMessage("You are already on the server " + _data.Name + "!");
			}
			else
			{
				StoreController.Instance.IsSyncronized = false;
				
				GameParams.Instance.CurrentServerId = _data.Id;
				Application.LoadLevel("Login");
			}
		}
	}
}
