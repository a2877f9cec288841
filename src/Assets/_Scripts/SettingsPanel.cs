/*
 * Builds the settings menu as a row of SettingsItemView tiles and runs each entry's action when it
 * is clicked. UpdateView chooses the entries and then uses the same two-stage clip and spring
 * animation as the server list. OnClickItem switches on the tile's type to pick an action and then
 * closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsPanel : BasicBar
{
	public SpringPanel.OnFinished onFinished;
	
	public SettingsItemView itemView;
	
	private IList<SettingsItemView> _tiles = new List<SettingsItemView>();
	
	protected override void Start()
	{
		base.Start();
		
		onFinished += OnTransitionFinished;
		
		UpdateView();
	}
	
	protected void OnDestroy()
	{
		onFinished -= OnTransitionFinished;
		
		DestroyTiles();
		
		_tiles = null;
	}
	
	protected void DestroyTiles()
	{
		// Cancels any pending ShowItems and detaches each click handler before destroying the
		// tile, so old tiles no longer call back into this panel.
		CancelInvoke("ShowItems");
		
		foreach(SettingsItemView tile in _tiles)
		{
			if(tile != null)
			{
				tile.onClick -= OnClickItem;
				NGUITools.Destroy(tile.gameObject);
			}
		}
		_tiles.Clear();
	}
	
	private void UpdateView()
	{
		DestroyTiles();
		
		if(null == itemView || grid == null || gridPanel == null) return;
		
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if(panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.y = Mathf.Round(Screen.height * GameParams.Instance.pixelSize);
			panel.clipRange = clip;
		}
		
		
		// Entries are added in a fixed order. Exactly one of Like Us and Facebook is included,
		// depending on IsFBUser, and vibration is added only where the device supports it.
		IList<int> settings = new List<int>();
		settings.Add(GameConfig.SETTINGS_TYPE_GAMES);
		settings.Add(GameConfig.SETTINGS_TYPE_FEEDBACK);
		settings.Add(GameConfig.SETTINGS_TYPE_RATE_US);
		if(GameParams.Instance.IsFBUser())
		{
			settings.Add(GameConfig.SETTINGS_TYPE_LIKE_US);
		}
		else
		{
			settings.Add(GameConfig.SETTINGS_TYPE_FACEBOOK);
		}
		settings.Add(GameConfig.SETTINGS_TYPE_SOUND);
		if(SystemInfo.supportsVibration)
		{
			settings.Add(GameConfig.SETTINGS_TYPE_VIBRATE);
		}
		
		for(int i = 0; i < settings.Count; i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, itemView.gameObject);
			if(go != null)
			{
				SettingsItemView tile = go.GetComponent<SettingsItemView>();
				if(tile != null)
				{
					tile.Type = settings[i];
					tile.onClick += OnClickItem;
					
					_tiles.Add(tile);
				}
				
				UIDragPanelContents contents = go.GetComponent<UIDragPanelContents>();
				if(contents != null)
				{
					contents.draggablePanel = gridPanel;
				}
			}
		}
		
		grid.Reposition();
		
		// Put items
		Vector3 initPos = gridPanel.gameObject.transform.localPosition;
		float fullWidth = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
		
		Vector3 moveVector = new Vector3((fullWidth + grid.cellWidth) * 0.5f, initPos.y, initPos.z);
		
		// Same two-stage entry as the server list: the row slides in at strength 50, and
		// onFinished later triggers ShowItems.
		SpringPanel.Begin(gridPanel.gameObject, moveVector, 50).onFinished = onFinished;
	}
	
	private void OnTransitionFinished()
	{
		Invoke("ShowItems", 0.7f);
	}
	
	private void ShowItems()
	{
		if(grid == null || gridPanel == null) return;
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if(panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.y = 0;
			panel.clipRange = clip;
		}
		
		Vector3 initPos = gridPanel.gameObject.transform.localPosition;
		float gridWidth = NGUIMath.CalculateRelativeWidgetBounds(gridPanel.gameObject.transform).size.x;
		float fullWidth = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
		// If the grid is narrower than the screen, the row is centred on the grid's own width;
		// otherwise the offset is capped by the screen width.
		float moveX = gridWidth < fullWidth ? -(gridWidth - grid.cellWidth) * 0.5f : -(fullWidth - grid.cellWidth) * 0.5f;
		
		Vector3 moveVector = new Vector3(moveX, initPos.y, initPos.z);
		
		SpringPanel.Begin(gridPanel.gameObject, moveVector, 8);
	}
	
	private void OnClickItem(SettingsItemView item)
	{
		if(null == item) return;
		
		switch(item.Type)
		{
			case GameConfig.SETTINGS_TYPE_FEEDBACK:
				
				// send email
				string subject = "Mobile App feedback from ";
				UserData profile = UserList.Instance.MyProfile;
				if(profile != null)
				{
					// With a profile, the subject reads "Mobile App feedback from" followed by the
					// name, the id in brackets, and the operating system and device model in
					// square brackets.
					subject += profile.Name + " (" + profile.FbID + ") ";
				}
				subject += "[" + SystemInfo.operatingSystem + ", " + SystemInfo.deviceModel + "]";
				
				// Opens the Android email composer with the prefilled subject and an empty body.
				EtceteraAndroid.showEmailComposer("support@feedback.example", subject, string.Empty, false);
				
				break;
				
			case GameConfig.SETTINGS_TYPE_RATE_US:

				// rate managment
				string ratetitle = "Do you like Poker Mafia?";
				string ratemessage = "If you enjoy our mobile poker game, please rate it and help us make it better!";
				// Shows the Android review prompt with a fixed title and message.
				EtceteraAndroid.askForReviewNow(ratetitle, ratemessage, false);
				
				break;
				
			case GameConfig.SETTINGS_TYPE_LIKE_US:
				
				// like page
				LikeUs("100000000000001");
				
				break;
				
			case GameConfig.SETTINGS_TYPE_SOUND:
				
				// swap sounds
				bool sounds = GameParams.Instance.GetPreference("sounds").ToString() == "1" ? true : false;
			
				// sounds holds the old setting. If it was on, volume drops to 0 and "0" is stored.
				// If it was off, volume returns to 1, "1" is stored and the item's own audio
				// plays.
				AudioListener.volume = sounds ? 0 : 1;
				if(!sounds && item.gameObject.audio != null)
				{
					item.gameObject.audio.Play();
				}
				GameParams.Instance.SetPreference("sounds", sounds ? "0" : "1");
				
				// Reassigning Type reruns UpdateView, so the label's On/Off suffix matches the new
				// preference.
				item.Type = item.Type;
				
				break;
				
			case GameConfig.SETTINGS_TYPE_FACEBOOK:
				// logout
				StoreController.Instance.IsSyncronized = false;
				
				// Marks the store unsynchronized and sets IsSwappingLogin before the Login scene
				// loads.
				GameParams.Instance.IsSwappingLogin = true;
				
				Application.LoadLevel("Login");
				
				break;
				
			case GameConfig.SETTINGS_TYPE_VIBRATE:
				
				// vibration
				bool vibration = GameParams.Instance.GetPreference("vibration").ToString() == "1" ? true : false;
			
				if(!vibration)
				{
					// The device vibrates once only when vibration is being switched on.
					Handheld.Vibrate();
				}
				GameParams.Instance.SetPreference("vibration", vibration ? "0" : "1");
				
				item.Type = item.Type;
				
				break;
			
			case GameConfig.SETTINGS_TYPE_GAMES:
				
				PromotionController.Instance.ShowGamesList();
				
				break;
		}
		
		// Every branch, including types with no case, ends by closing the panel.
		OnClose();
	}
	
	public void LikeUs(string likeID)
	{
		if(string.IsNullOrEmpty(likeID)) return;
		
		// Application.OpenURL hands the Facebook page address built from likeID to the platform.
		Application.OpenURL("http://www.facebook.com/" + likeID);
	}
}
