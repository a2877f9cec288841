/*
 * Base class for profile tabs. Setting Data, Start and OnEnable each call the virtual UpdateView,
 * which is empty here; subclasses override it to render _data.
 */
using UnityEngine;

public class BasicProfileTab : MonoBehaviour {
	
	protected UserData _data;
	
	public UserData Data
	{
		get{
			return _data;
		}
		set{
			_data = value;
			UpdateView();
		}
	}

	// Use this for initialization
	protected virtual void Start ()
	{
		UpdateView();
	}
	
	protected virtual void OnEnable()
	{
		UpdateView();
	}
	
	protected virtual void OnDestroy()
	{
		_data = null;
	}
	
	protected virtual void UpdateView()
	{
	}
}
