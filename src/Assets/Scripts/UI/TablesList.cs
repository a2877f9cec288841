/*
 * Base for room-preview lists: setting Data destroys current previews, resets the selection to
 * _startIndex and calls the virtual ResetList and UpdateList that subclasses implement; previews
 * are also destroyed on disable and destroy.
 */
using System.Collections.Generic;

public class TablesList : UnityEngine.MonoBehaviour
{
	protected IDictionary<int, RoomPreview> _roomViews = new Dictionary<int, RoomPreview>();
	protected RoomPreview _selectedRoom;
	protected int _selectedIdx = -1;
	protected int _startIndex;
	protected List<RoomData> _data;

	public List<RoomData> Data
	{ 
		get { return _data; }
		set
		{
			_data = value;
		
			DestroyRoomViews();

			_selectedIdx = _startIndex;
			ResetList();
			UpdateList();
		}
	}

    protected virtual void Start()
    {
    }

	protected virtual void OnDisable()
    {
        DestroyRoomViews();
    }

	protected virtual void ResetList()
	{
	}

	public virtual void UpdateList()
	{
	}

	protected virtual void OnDestroy()
	{
        DestroyRoomViews();
		_roomViews = null;
		_selectedRoom = null;
		_data = null;
	}

	public virtual void DestroyRoomViews()
	{
		if (_roomViews == null || _roomViews.Count == 0)
		{
			return;
		}

		// Each preview's click handler is detached before its GameObject is destroyed; clearing
		// the map afterwards makes later calls return early.
		foreach (KeyValuePair<int, RoomPreview> v in _roomViews)
		{
			v.Value.onClickRoom -= OnClickRoomPreView;
			NGUITools.Destroy(v.Value.gameObject);
		}
		_roomViews.Clear();
	}

	virtual protected void OnClickRoomPreView(RoomPreview source)
	{
	}
}
