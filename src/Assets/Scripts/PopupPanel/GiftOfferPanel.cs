/*
 * Shows an incoming gift offer and answers it over the SmartFox connection; Data fills the giver,
 * receiver, gift name and icon. Accepting broadcasts a gotGift object with the gift details and
 * both seat numbers to every user in the current game room, then sends an accepted message with
 * the gift id to the giver alone. Refusing sends only refuse to the giver, and both close the
 * panel whether or not anything was sent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

public class GiftOfferPanel : BasicPanel
{
	public UILabel giverNameLabel;
	public UILabel receiverNameLabel;
	public UILabel giftNameLabel;
	public UISprite icon;
	
	private GiftOfferData _data;
	
	public GiftOfferData Data
	{
		get { return _data; }
		set
		{
			_data = value;
			
			UpdateView();
		}
	}

	// Use this for initialization
	protected override void Start () 
	{
        base.Start();
		// Repaints in case Data was assigned before Start.
		UpdateView();
	}
	
	private void OnDestroy()
	{
		_data = null;
	}
	
	private void UpdateView()
	{
		if(_data == null)
		{
			return;
		}
		
		if(giverNameLabel != null)
		{
			giverNameLabel.text = _data.GiverName;
		}
		
		UserData ud = UserList.Instance.MyProfile;
		if(ud != null && receiverNameLabel != null)
		{
			receiverNameLabel.text = ud.Name;
		}
		
		if(giftNameLabel != null)
		{
			giftNameLabel.text = _data.Gift.Name;
		}
		
		if(icon != null)
		{
			icon.spriteName = _data.Gift.SpriteName;
		}
	}
	
	private void OnClickAccept()
	{
		if(_data != null && SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			SFSObject obj = new SFSObject();
			obj.Put("_cmd", "gotGift");
			obj.Put("pic", _data.Gift.IconURL);
			obj.Put("itemName",_data.Gift.Name);
			obj.Put("bonus",_data.Gift.Bonus);
			obj.PutNumber("senderSit", _data.GiverSitNum);
			obj.PutNumber("sit", _data.ReceiverSitNum);
			obj.PutList("giverName", new List<string>(){_data.GiverName});

            System.Collections.ArrayList userIds = new System.Collections.ArrayList();
            Room r = SmartFox.Connection.GetRoom(GameParams.Instance.CurrentGameRoomId);
            if (r != null)
            {
                Hashtable users = r.GetUserList();

                foreach (User u in users.Values)
                {
                    userIds.Add(u.GetId());
                }
                // If the room is not found, no gotGift is sent, but the accepted message below
                // still goes out.
                SmartFox.Connection.SendObjectToGroup(obj, userIds);
            }

			//send message accepted
            SFSObject accept = new SFSObject();
			accept.Put("_cmd", "accepted");
            accept.Put("itemId", _data.Gift.Id.ToString()); //this is incremental value, that is unique across the system
            // The same list is reused and cleared, so the accepted message reaches only the giver.
            userIds.Clear();
			userIds.Add(_data.GiverUserId);
			SmartFox.Connection.SendObjectToGroup(accept, userIds);
		}
		
		OnClose(this);
	}
	
	private void OnClickRefuse()
	{
		if(_data != null && SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			SFSObject refuse = new SFSObject();
			refuse.Put("_cmd", "refuse");
			
			ArrayList users = new ArrayList();
			users.Add(_data.GiverUserId);
			
			SmartFox.Connection.SendObjectToGroup(refuse, users);
		}
		
		OnClose(this);
	}
}
