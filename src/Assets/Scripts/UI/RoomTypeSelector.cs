/*
 * Horizontal picker over five room types whose choice is stored as the room_type preference.
 * Buttons and drags move the grid panel, and each finished spring or centering calls SetRoomType.
 * SetRoomType debounces, so the preference is saved and onUpdate raised one second after the last
 * change.
 */
using System.Collections.Generic;

public class RoomTypeSelector : UnityEngine.MonoBehaviour
{
	public delegate void OnUpdateDelegate();
	public event OnUpdateDelegate onUpdate;

	public SpringPanel.OnFinished onFinished;

	public UIDraggablePanel gridPanel;
	public UIGrid grid;
	public UIButton leftButton;
	public UIButton rightButton;
	
	private float _startX = 0;
	private string _roomType = string.Empty;

	private IList<string> _types = new List<string>()
	{
		"all", "beginner", "regular", "expert", "pro"
	};

	private void Awake()
	{
		if (gridPanel != null)
		{
			// The panel's resting x is read before any spring moves it, and is the position of
			// item 0.
			_startX = gridPanel.gameObject.transform.localPosition.x;
		}
	}

	private void Start()
	{
		_roomType = GameParams.Instance.GetPreference("room_type").ToString();

		int index = _types.IndexOf(_roomType);
		// A stored value that is not in the list gives -1, which SelectItem ignores. This call
		// runs before OnSnapFinished is added, so the initial spring's copied delegate lacks it
		// and the startup selection is not saved again.
		SelectItem(index);

		if (grid != null)
		{
			onFinished += OnSnapFinished;

			UICenterOnChild child = grid.GetComponent<UICenterOnChild>();
			if (child != null)
			{
				child.onFinished += OnCenteringFinished;
			}
		}
	}

	private void OnDestroy()
	{
		CancelInvoke("FinallySetRoomType");

		onFinished -= OnSnapFinished;

		_types = null;
	}
	
	private void SelectItem(int idx)
	{
		if (idx < 0 || idx >= _types.Count)
		{
			return;
		}
		
		if (grid == null || gridPanel == null)
		{
			return;
		}
		
		UnityEngine.Vector3 moveTo = gridPanel.gameObject.transform.localPosition;
		// Each step of idx moves one cell width left of the start: with cellWidth 100, index 2
		// moves to _startX - 200.
		moveTo.x = _startX - idx*grid.cellWidth;
		
		SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, moveTo, 12f);
		sp.onFinished = onFinished;

		_roomType = _types[idx];
	}

	void OnClickLeft()
	{
		int idx = _types.IndexOf(_roomType);

		SelectItem(idx - 1);
	}
	
	void OnClickRight()
	{
		int idx = _types.IndexOf(_roomType);

		SelectItem(idx + 1);
	}

	private void OnCenteringFinished()
	{
		if (grid == null)
		{
			return;
		}

		UICenterOnChild child = grid.GetComponent<UICenterOnChild>();
		if (child != null)
		{
			if (child.centeredObject != null)
			{
				UILabel label = child.centeredObject.GetComponent<UILabel>();
				if (label != null)
				{
					string newRoomType = label.text.ToLower();

					if (newRoomType == _roomType)
					{
						return;
					}

					SetRoomType(newRoomType);
				}
			}
		}
	}

	private void SetRoomType(string newType)
	{
		_roomType = newType;
		
		CancelInvoke("FinallySetRoomType");
		Invoke("FinallySetRoomType", 1.0f);
	}

	private void FinallySetRoomType()
	{
		GameParams.Instance.SetPreference("room_type", _roomType);

		if (onUpdate != null)
		{
			onUpdate();
		}
	}

	private void OnSnapFinished()
	{
		SetRoomType(_roomType);
	}
}
