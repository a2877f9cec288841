/*
 * Builds a scrollable list of gift tiles from the "drinks" and "gifts" categories and sends a
 * purchase to the profile's user as an object message. Tiles are created once GiftsList is
 * synchronized, either at Start or from its onUpdate event. A purchase relies on MySitNum and
 * ForUserId set by the owning panel, and raises onClosePanel afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

public class GiftsTab : BasicProfileTab
{
	public delegate void OnClosePanelDelegate();
	public event OnClosePanelDelegate onClosePanel = null;
	
	public GiftTile giftTile;
	public UIDraggablePanel panel;
	public UIGrid grid;
	public UILabel connectHint;
	
	
	private IList<GiftTile> _tiles = new List<GiftTile>();

	/// <summary>
	/// Recipient user id; -1 until the profile panel sets it.
	/// </summary>
	private int _forUserId = -1;

	
	private int _mySitNum = -1;
	public int MySitNum
	{
		get { return _mySitNum; }
		set { _mySitNum = value; }
	}

	public int ForUserId
	{
		get {return _forUserId;}
		set {_forUserId = value;}
	}


	protected override void Start()
	{
		if (GiftsList.Instance.IsSynchronized)
		{
			UpdateView();
		}
		else
		{
			GiftsList.Instance.onUpdate += this.UpdateView;
		}
	}
	
	void OnDisable()
	{
		// cancel reset if current node is disabled
		CancelInvoke("ResetPanelPosition");
	}
	
	protected override void OnDestroy()
	{
		GiftsList.Instance.onUpdate -= this.UpdateView;
		
		int count = _tiles.Count;
		for (int i = 0; i < count; i++)
		{
			if (_tiles[i] == null)
				continue;
			
			_tiles[i].onClickBuy -= this.OnClickBuy;
			NGUITools.Destroy(_tiles[i].gameObject);
		}
		_tiles = null;

		base.OnDestroy();
	}
	
	protected override void UpdateView()
	{
		base.UpdateView(); 
	
		// An empty list means no tiles were built, as for non-Facebook users, so every update
		// retries.
		if (_tiles.Count == 0)
			CreateGifts();
	}
	
	private void CreateGifts()
	{
		if (!GameParams.Instance.IsFBUser())
		{
			if (connectHint != null)
				NGUITools.SetActive(connectHint.gameObject, true);
			return;
		}
		
		if (giftTile == null || grid == null || panel == null)
			return;
		
		GiftCategory[] categories = new GiftCategory[2] {GiftsList.Instance.GetGiftCategory("drinks"), GiftsList.Instance.GetGiftCategory("gifts")};
		for (int c = 0; c < categories.Length; c++)
		{
			if(categories[c] == null)
				continue;

		
			foreach(KeyValuePair<int, GiftData> pair in categories[c].Items)
			{
				GameObject go = NGUITools.AddChild(grid.gameObject, giftTile.gameObject);
				if (go != null)
				{
					Vector3 pos = go.transform.localPosition;
					// Each tile starts at x = 500 until the delayed grid reposition lays it out.
					pos.x = 500;
					go.transform.localPosition = pos;
					
					GiftTile tile = go.GetComponent<GiftTile>();
					if (tile != null)
					{
						tile.Data = pair.Value;
						tile.onClickBuy += this.OnClickBuy;
						
						_tiles.Add(tile);
					}
					
					// links a tile with panel
					UIDragPanelContents tc = go.GetComponent<UIDragPanelContents>();
					if (tc != null)
						tc.draggablePanel = panel;
				}
			}
		}
		
		// Grid layout and panel reset run 0.1 s later rather than in this call; OnDisable cancels
		// the pending call if the tab goes inactive first.
		Invoke("ResetPanelPosition", 0.1f);
		
	}
	
	
	private void ResetPanelPosition()
	{
		if (panel != null)
		{	
			grid.Reposition();
			panel.ResetPosition();
		}
	}


	private void OnClickBuy(GiftData data)
	{
		if (data == null)
			return;
		
		// -1 is the unseated value, so spectators are refused.
		if(MySitNum==-1)
		{
			SFSEvent.onAdminMessage("Only players can buy gifts!");
			return;
		}

		if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) 
		{
			SFSObject paramObj = new SFSObject();
			paramObj.Put("_cmd", "gift");
			paramObj.PutNumber("itemId", data.Id);
			paramObj.Put("itemName", data.Name);
			paramObj.Put("pic", data.IconURL);
			paramObj.Put("bonus", data.Bonus);
			paramObj.PutNumber("sit", _mySitNum);
			
			ArrayList users=new ArrayList();
			// The group holds only the profile's user as recipient.
			users.Add(_forUserId);
			
			SmartFox.Connection.SendObjectToGroup(paramObj, users);
		}
		
		// The panel closes even when the connection was down and nothing was sent.
		if (onClosePanel != null)
			onClosePanel();
	}
}
