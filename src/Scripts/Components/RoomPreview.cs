/*
 * A base component for one room entry in a list; UpdateView and OnPlayersCountUpdate are empty
 * virtual methods that derived classes fill in. Setting Data ignores a value equal to the current
 * one, otherwise moves both update subscriptions to the new data and redraws. OnClickPlay, when
 * the SmartFox connection is up, shows a progress dialog, records the navigation path, turns off
 * auto play and joins the room by name.
 */
using System;
using UnityEngine;

public class RoomPreview:MonoBehaviour
{
	public delegate void onClickRoomDelegate(RoomPreview source);
	public event onClickRoomDelegate onClickRoom;
	
	protected RoomData _data;
	public RoomData Data
	{
		get {return _data;}
		set {
			if(_data != null && _data.Equals(value))
			{
				return;
			}
			if(_data != null)
			{
				_data.onUpdate -= UpdateView;
				_data.onPlayersCountUpdate -= OnPlayersCountUpdate;
			}
			_data = value;
			UpdateView();
			if(_data != null)
			{
				_data.onUpdate += UpdateView;
				_data.onPlayersCountUpdate += OnPlayersCountUpdate;
			}
		}
	}
	
	protected int _index = -1;
	public int Index
	{
		get {return _index;}
		set {_index = value;}
	}

	protected virtual void OnClick()
	{
		if(onClickRoom != null)
		{
			onClickRoom(this);
		}
	}

	protected virtual void OnClickPlay() {
		if(_data == null)
		{
			return;
		}

		if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
			string progressMessage = "Loading...";
			EtceteraAndroid.showProgressDialog(string.Empty, progressMessage);
		
			GameParams.Instance.NavigationPath.Add ("SmallLobby2");
			GameParams.Instance.IsAutoPlay = false;
			SmartFox.Connection.JoinRoom(_data.Name);
		}
	}

	protected virtual void UpdateView ()
	{
		
	}
	
	protected virtual void OnPlayersCountUpdate (int count)
	{
			
	}

	protected virtual void OnDestroy()
	{
		if(_data != null)
		{
			_data.onUpdate -= UpdateView;
			_data.onPlayersCountUpdate -= OnPlayersCountUpdate;
			_data = null;
		}
	}
}
