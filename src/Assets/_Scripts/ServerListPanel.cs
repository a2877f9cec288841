/*
 * Lists the servers from GameParams.ServerList as a row of tiles inside a clipped, draggable
 * panel, then animates the row in two stages. UpdateView builds the tiles and springs the panel in
 * from the right. When that spring finishes, OnTransitionFinished schedules ShowItems after 0.7
 * seconds; ShowItems resets the clip offset and springs the row to its centred position.
 * DestroyTiles cancels any pending ShowItems, so a rebuild or destruction does not run it against
 * old tiles.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ServerListPanel : BasicBar
{
	public SpringPanel.OnFinished onFinished;
	
	public ServerTile serverTile;
	
	private IList<ServerTile> _tiles = new List<ServerTile>();
	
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
	
	private void DestroyTiles()
	{
		CancelInvoke("ShowItems");
		
		foreach(ServerTile tile in _tiles)
		{
			if(tile != null)
			{
				NGUITools.Destroy(tile.gameObject);
			}
		}
		_tiles.Clear();
	}
	
	private void UpdateView()
	{
		DestroyTiles();
		
		if(null == serverTile || grid == null || gridPanel == null) return;
		
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if(panel != null)
		{
			Vector4 clip = panel.clipRange;
			// Shifts the clip centre's y by the screen height in panel units during the slide-in.
			// ShowItems sets it back to zero.
			clip.y = Mathf.Round(Screen.height * GameParams.Instance.pixelSize);
			panel.clipRange = clip;
		}
		
		IDictionary<int, ServerData> servers = GameParams.Instance.ServerList;
		
		// Every tile starts half a screen plus one cell to the right. grid.Reposition below then
		// lays the tiles out.
		float posX = Mathf.Round(Screen.width * GameParams.Instance.pixelSize * 0.5f) + grid.cellWidth;
		
		int i = 0;
		foreach(KeyValuePair<int, ServerData> pair in servers)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, serverTile.gameObject);
			if(go != null)
			{
				go.transform.localPosition = new Vector3(posX, 0, 0);
				
				ServerTile tile = go.GetComponent<ServerTile>();
				if(tile != null)
				{
					tile.Data = pair.Value;
					
					_tiles.Add(tile);
				}
				
				UIDragPanelContents contents = go.GetComponent<UIDragPanelContents>();
				if(contents != null)
				{
					contents.draggablePanel = gridPanel;
				}
				
				i ++;
			}
		}
		
		grid.Reposition();
		
		// Put items
		Vector3 initPos = gridPanel.gameObject.transform.localPosition;
		float fullWidth = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
		
		// For example, with a screen 960 units wide and a cell 200 wide, the panel springs to x =
		// 580 at strength 50.
		Vector3 moveVector = new Vector3((fullWidth + grid.cellWidth) * 0.5f, initPos.y, initPos.z);
		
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
		// Centres the row. For example, a grid 600 wide on a 960 screen with cells of 200 gives
		// -200. A grid wider than the screen is capped at -(960 - 200) / 2 = -380.
		float moveX = gridWidth < fullWidth ? -(gridWidth - grid.cellWidth) * 0.5f : -(fullWidth - grid.cellWidth) * 0.5f;
		
		Vector3 moveVector = new Vector3(moveX, initPos.y, initPos.z);
		
		SpringPanel.Begin(gridPanel.gameObject, moveVector, 8);
	}
}
