/// <summary>
/// Sort-column header whose Direction is 0 or 1, shown by an arrow sprite that is rotated 180
/// degrees about x for 0 and left unrotated for 1. Clicking selects the header and raises
/// onSelected, and clicking an already selected header flips the direction first. Setting Direction
/// selects the header without flipping.
/// </summary>
public class ColumnHeader : UnityEngine.MonoBehaviour
{
	public UISprite arrow;

	private int _direction = 0;
	private bool _selected = false;

	public delegate void OnSelectedDelegate(ColumnHeader source);
	public event OnSelectedDelegate onSelected;

	public int Direction
	{
		get
		{
			return _direction;
		}
		set
		{
			_direction = value;

			_selected = false; // so that Selected shows the direction set here instead of turning it
			Selected = true;
		}
	}

	public bool Selected
	{
		get
		{
			return _selected;
		}
		set
		{
			// The direction flips only on a true-to-true change, so the first click keeps the
			// current direction.
			bool changeDirection = (_selected == true) && (value == true);
			_selected = value;

			if (!_selected)
			{
                if (arrow != null)
                {
                    NGUITools.SetActive(arrow.gameObject, false);
                }
			}
			else
			{
				if(changeDirection)
				{
					_direction = ( (_direction == 0) ? 1 : 0 );
				}

                if (arrow != null)
                {
                    NGUITools.SetActive(arrow.gameObject, true);
					float angle = ( (_direction == 0) ? 180f : 0f );
					arrow.gameObject.transform.rotation = UnityEngine.Quaternion.Euler(angle, 0f, 0f);
                }
			}
		}
	}

	private void Start()
	{
	}

	private void OnClick()
	{
		Selected = true;
		
		if (onSelected != null)
		{
			onSelected(this);
		}
	}
}
