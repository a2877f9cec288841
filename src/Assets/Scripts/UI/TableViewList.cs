/*
 * Carousel of table previews that keeps at most five views alive, centred on the selected index
 * into the inherited data. Clicking a preview springs the panel to centre it, and the end of that
 * spring calls UpdateList. A drag that centres a different preview sets the index and calls
 * UpdateList directly. UpdateList destroys views outside the window, creates missing ones, and
 * asks RoomList for fresh info on stale entries.
 */
using System.Collections.Generic;

public class TableViewList : TablesList
{
	public UnityEngine.AudioClip swipeSound;

	public SpringPanel.OnFinished onFinished;

	public UIDraggablePanel tableViewPanel;
	public UIGrid tableViewGrid;
	public TablePreview tablePreview;

	private const int MAX_TABLES = 5;

	protected override void Start()
	{
		ResizeList();

		if (tableViewGrid != null)
		{		
			onFinished += OnSnapFinished;
			
			UICenterOnChild child = tableViewGrid.GetComponent<UICenterOnChild>();
			if (child != null)
			{
				child.onFinished += OnCenteringFinished;
			}
		}
	}
	
	private void ResizeList()
	{
		if (tableViewPanel != null)
		{
			UIPanel panel = tableViewPanel.gameObject.GetComponent<UIPanel>();
			if (panel != null)
			{
				UnityEngine.Vector4 range = panel.clipRange;
				// Only the clip width changes: it becomes the screen width converted to UI pixels
				// by pixelSize.
				range.z = UnityEngine.Mathf.Round( UnityEngine.Screen.width * GameParams.Instance.pixelSize );
				panel.clipRange = range;
			}
		}
	}
	
	protected override void OnDestroy()
	{
		if (tableViewGrid != null)
		{
			// The handlers are removed before base cleanup, so no spring or centering callback
			// reaches this list after it is destroyed.
			onFinished -= OnSnapFinished;

			UICenterOnChild child = tableViewGrid.GetComponent<UICenterOnChild>();
			if (child != null)
			{
				child.onFinished -= OnCenteringFinished;
			}
		}

		base.OnDestroy();
	}

	private void OnSnapFinished()
	{
		UpdateList();
	}
	
	private void OnCenteringFinished()
	{
		if (tableViewGrid == null)
		{
			return;
		}
		
		UICenterOnChild child = tableViewGrid.GetComponent<UICenterOnChild>();
		if (child != null)
		{
			if (child.centeredObject != null)
			{
				RoomPreview centeredPreview = child.centeredObject.GetComponent<RoomPreview>();
				if (centeredPreview != null)
				{
					if (centeredPreview.Index == _selectedIdx)
					{
						return;
					}

					_selectedIdx = centeredPreview.Index;
					UpdateList();
				}
			}
		}
	}

	protected override void ResetList()
	{
		if (tableViewPanel != null)
		{
			UnityEngine.Vector3 moveHome = tableViewPanel.gameObject.transform.localPosition;
			moveHome.x = 0;

			// Springs the panel back to x 0, where preview 0 sits, since previews are placed at
			// cellWidth times index.
			SpringPanel.Begin(tableViewPanel.gameObject, moveHome, 50f);
		}
	}

	public override void UpdateList()
	{
		if (_data == null)
		{
			return;
		}

		double now = Utility.ConvertToUnixSeconds(System.DateTime.Now);
		// wings is 2 for five tables: with _selectedIdx 4 and ten rooms the window is 2 to 6, and
		// with index 0 it is 0 to 2.
		int wings = UnityEngine.Mathf.FloorToInt(MAX_TABLES / 2f);

		IList<int> deleted = new List<int>();
		foreach (KeyValuePair<int, RoomPreview> v in _roomViews)
		{
			if (UnityEngine.Mathf.Abs(v.Key - _selectedIdx) > wings)
			{
				deleted.Add(v.Key);
				NGUITools.Destroy(v.Value.gameObject);
			}
		}

		// Keys are removed after the loop, because removing them inside the foreach would change
		// the collection while it is being enumerated.
		for (int i = 0; i < deleted.Count; i++)
		{
			_roomViews.Remove(deleted[i]);
		}

		int startIdx = UnityEngine.Mathf.Max(0, _selectedIdx - wings);
		int finishIdx = UnityEngine.Mathf.Min(_data.Count - 1, _selectedIdx + wings);

		for (int i = startIdx; i <= finishIdx; i++)
		{
			if (!_roomViews.ContainsKey(i))
			{
				RoomData rData = _data[i];

				CreateRoomPreview(rData, i);

				// An entry whose LastUpdateTime is more than 300 seconds older than now triggers a
				// request.
				if (now - rData.LastUpdateTime > 300)
				{
					// Чтобы обновить информацию по столу.
					RoomList.Instance.RequestRoomInfo(rData.Id);
				}
			}
		}
	}

	private UnityEngine.GameObject CreateRoomPreview(RoomData rData, int idx)
	{
		if (tableViewGrid == null || tablePreview == null)
		{
			return null;
		}

		UnityEngine.GameObject preview = NGUITools.AddChild(tableViewGrid.gameObject, tablePreview.gameObject);
		if (preview != null)
		{
			NGUITools.SetActive(preview, true);
			
			UnityEngine.Vector3 offset = preview.transform.localPosition;
			// Previews are placed by hand at cellWidth times index rather than by the grid, so a
			// view created later lands in its own slot among the surviving views.
			offset.x = tableViewGrid.cellWidth * idx;
			preview.transform.localPosition = offset;

			RoomPreview rp = preview.GetComponent<RoomPreview>();
			if (rp != null)
			{
				rp.Index = idx;
				rp.Data = rData;

				rp.onClickRoom += OnClickRoomPreView;
			}

			_roomViews.Add(idx, rp);
		}

		return preview;
	}
	
	override protected void OnClickRoomPreView(RoomPreview source)
	{
		if (tableViewGrid == null || tableViewPanel == null)
		{
			return;
		}

		int oldIdx = _selectedIdx;
		int newIdx = source.Index;

		if (oldIdx == newIdx)
		{
			return;
		}

		_selectedIdx = source.Index;

		if(audio != null && swipeSound != null)
		{
			audio.PlayOneShot(swipeSound);
		}

		UnityEngine.Vector3 moveToCenter = tableViewPanel.gameObject.transform.localPosition;
		// Negating the preview's offset centres it: index 3 with cellWidth 300 moves the panel to
		// x -900.
		moveToCenter.x = -newIdx*tableViewGrid.cellWidth;

		SpringPanel sp = SpringPanel.Begin(tableViewPanel.gameObject, moveToCenter, 10f);
		sp.onFinished = onFinished;
	}
}
