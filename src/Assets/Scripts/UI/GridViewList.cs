/*
 * Lays out every room of the inherited data list as a RoomListRow in a UITable, with one selected
 * row at a time. At Start, the background, the column delimiters and the panel clip height are
 * sized from the screen height in UI pixels.
 */
using System.Collections.Generic;

public class GridViewList : TablesList
{
	public UIDraggablePanel gridViewPanel;
	public UITable gridViewTable;
	public RoomListRow gridViewItem;
	public UISprite background;
	public List<UISprite> delimiters;

	protected override void Start()
	{
		ResizeList();
	}

	private void ResizeList()
	{
		float ratio = GameParams.Instance.pixelSize;

		if(gridViewPanel != null && background != null)
		{
			UnityEngine.Vector3 scale = background.transform.localScale;
			// Each height is screen height times pixelSize minus a fixed margin: at 768 pixels and
			// a ratio of 1, the background is 592, the delimiters 553 and the clip area 488.
			scale.y = UnityEngine.Mathf.RoundToInt(UnityEngine.Screen.height * ratio - 176f);
			background.transform.localScale = scale;

			foreach(UISprite delimiter in delimiters)
			{
				if(delimiter != null)
				{
					scale = delimiter.transform.localScale;
					scale.y = UnityEngine.Mathf.RoundToInt(UnityEngine.Screen.height * ratio - 215f);
					delimiter.transform.localScale = scale;
				}
			}

			UIPanel panel = gridViewPanel.gameObject.GetComponent<UIPanel>();
			if (panel != null)
			{
				UnityEngine.Vector4 range = panel.clipRange;
				range.w = UnityEngine.Mathf.RoundToInt( UnityEngine.Screen.height * ratio - 280f );
				panel.clipRange = range;
			}
		}
	}

	public override void UpdateList()
	{
		if (_data == null)
		{
			return;
		}
		
		// The index passed along becomes the row's Index and its key in _roomViews.
		for (int i = 0; i < _data.Count; i++)
		{
			CreateRoomPreview(_data[i], i);
		}

		if (gridViewTable != null)
		{
			gridViewTable.Reposition();
		}
	}
	
	private UnityEngine.GameObject CreateRoomPreview(RoomData rData, int idx)
	{
		if (gridViewTable == null || gridViewItem == null)
		{
			return null;
		}

		UnityEngine.GameObject preview = NGUITools.AddChild(gridViewTable.gameObject, gridViewItem.gameObject);
		if (preview != null)
		{
			NGUITools.SetActive(preview, true);
			
			RoomListRow rp = preview.GetComponent<RoomListRow>();
			if (rp != null)
			{
				rp.Index = idx;
				rp.Data = rData;
				
				rp.onClickRoom += OnClickRoomPreView;
				
				_roomViews.Add(idx, rp);
			}
		}
		
		return preview;
	}
	
	override protected void OnClickRoomPreView(RoomPreview source)
	{
		if (_selectedRoom != null)
		{
			// Clicking the selected row again leaves it selected; otherwise the previous row is
			// cleared before the new one is marked.
			if (_selectedRoom.Equals(source))
			{
				return;
			}
			
			(_selectedRoom as RoomListRow).Selected = false;
			_selectedRoom = null;
		}
		
		_selectedRoom = source;
		(_selectedRoom as RoomListRow).Selected = true;
	}
}
