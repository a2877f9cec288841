/*
 * Lists the buddies from BuddyList as tiles in a draggable grid. Enabling the panel shows a
 * progress indicator and asks BuddyList to refresh. Every onUpdate rebuilds all tiles. After a
 * rebuild, the grid panel springs to an offscreen start position and its finish callback goes to
 * OnTransitionFinished. That waits 0.7 seconds and runs ShowItems, which resets the clip range,
 * hides the hint and springs the row into view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class OnlineFriendsPanel : BasicBar 
{
	
	/// <summary>
	/// Start adds OnTransitionFinished to this delegate, and UpdateView hands the combined delegate
	/// to the first SpringPanel. This connects the first spring to the delayed second one.
	/// </summary>
	public SpringPanel.OnFinished onFinished;
	
	private List<OnlineFriendTile> _tiles = new List<OnlineFriendTile>();

	public OnlineFriendTile friendTile;
	
	public GameObject progressIndicator;
	
	public UILabel hintLabel;

	
	protected override void Start() 
	{
		base.Start();
		onFinished += OnTransitionFinished;
		BuddyList.Instance.onUpdate += OnBuddyListUpdated;
		UpdateView();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		if (hintLabel != null) NGUITools.SetActive(hintLabel.gameObject, false);
		if(progressIndicator != null) NGUITools.SetActive(progressIndicator, true);
		BuddyList.Instance.Refresh();
	}
	
	private void OnDestroy()
	{
		onFinished -= OnTransitionFinished;
		BuddyList.Instance.onUpdate -= OnBuddyListUpdated;
		DestroyTiles();
		_tiles = null;
	} 
	
	private void DestroyTiles()
	{
		foreach(OnlineFriendTile tile in _tiles)
		{
			if(tile != null)
			{
				NGUITools.Destroy(tile.gameObject);
			}
		}
		_tiles.Clear();
	}
	
	private void OnBuddyListUpdated()
	{
		UpdateView();
	}
	
	private void UpdateView()
	{
		// Tiles are always destroyed first, so an update replaces the whole list rather than
		// adding to it.
		DestroyTiles();
		
		if (friendTile == null || grid == null || gridPanel == null) return;
		
		IDictionary<string, BuddyData> buddyList = BuddyList.Instance.Buddies;
		
		if(progressIndicator != null) NGUITools.SetActive(progressIndicator, false);
		if (hintLabel != null)
		{ 
			NGUITools.SetActive(hintLabel.gameObject,true);
			hintLabel.text = buddyList.Count.ToString() + " Friends Online";
		}
		
		// With no buddies, the hint reads "0 Friends Online" and no spring starts, so ShowItems
		// never runs and the hint stays visible.
		if(buddyList.Count<=0) return;
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			// While the tiles fly in, the y component of the clip range is set to the screen
			// height scaled by pixelSize; ShowItems sets it back to 0.
			cr.y = Mathf.Round(Screen.height * GameParams.Instance.pixelSize);
			panel.clipRange = cr;
		}
		
		// Each new tile starts half a scaled screen width plus one cell to the right.
		float posX = Mathf.Round(Screen.width * GameParams.Instance.pixelSize * 0.5f) + grid.cellWidth;
		int count=0;
		
		foreach (KeyValuePair<string, BuddyData> item in buddyList)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, friendTile.gameObject);
			if(go != null)
			{
				OnlineFriendTile friend = go.GetComponent<OnlineFriendTile>();
				if (friend != null)
				{
					friend.Data = item.Value;
					_tiles.Add(friend);
				}
				
				UIDragPanelContents dpc = go.GetComponent<UIDragPanelContents>();
				if (dpc != null)
				{
					dpc.draggablePanel = gridPanel;
				}
				
				go.transform.localPosition = new Vector3(posX, 0f, 0f);
				
				count++;
			}
		}
		grid.Reposition();
		
		Vector3 pos = gridPanel.gameObject.transform.localPosition;
		float screenW = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);

		// Strength 50 moves the panel quickly to (screenW + cellWidth) / 2. When it arrives, the
		// onFinished chain begins.
		SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, new Vector3((screenW + grid.cellWidth) * 0.5f, pos.y, pos.z), 50f);
		sp.onFinished = onFinished;
	}
	
	private void OnTransitionFinished()
	{
		Invoke("ShowItems", 0.7f);
	}
	
	private void ShowItems()
	{
		if (grid == null || gridPanel == null) return;
		
		if (hintLabel != null) NGUITools.SetActive(hintLabel.gameObject, false);
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.y = 0;
			panel.clipRange = cr;
		}
		
		Vector3 pos = gridPanel.gameObject.transform.localPosition;
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gridPanel.gameObject.transform);
		float width = bounds.size.x;
		float screenW = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
		// Example with screenW 960 and cellWidth 200: a 600-wide row gives posX -(600-200)/2 =
		// -200. A 1500-wide row is capped at the screen width and gives -(960-200)/2 = -380.
		float posX = (width < screenW) ? -(width-grid.cellWidth)*0.5f : -(screenW-grid.cellWidth)*0.5f;
		
		SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, new Vector3(posX, pos.y, pos.z), 8f);
	}
}
