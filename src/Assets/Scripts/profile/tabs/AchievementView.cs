/*
 * Shows one achievement as a name label and an "a-<id>" icon sprite, white when unlocked and grey
 * (0.33) when locked. SetData and the Unlocked setter redraw it; the Id setter does not.
 */
using UnityEngine;

public class AchievementView : MonoBehaviour 
{
	
	public UILabel nameLabel;
	public UISprite icon;
	
	private int _id;
	
	private bool _unlocked;
	private string _name = string.Empty;
	
	public int Id 
	{
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}
	
	public bool Unlocked
	{
		get {
			return _unlocked;
		}
		set {
			_unlocked = value;
			UpdateView();
		}
	}
	
	public void SetData(int id, string name, bool unlocked)
	{
		_id = id;
		_name = name;
		_unlocked = unlocked;
		
		UpdateView();
	}

	// Use this for initialization
	void Start ()
	{
		UpdateView();
	}
	
	private void UpdateView()
	{
		// Nothing is drawn until a name is set, so a view created before SetData keeps its prefab
		// look.
		if(string.IsNullOrEmpty(_name)) return;
		
		if(nameLabel != null)
		{
			nameLabel.text = _name;
			nameLabel.color = _unlocked ? Color.white : new Color(0.33f, 0.33f, 0.33f); 
		}
		
		if(icon != null)
		{
			icon.spriteName = "a-" + _id.ToString();
			icon.color = _unlocked ? Color.white : new Color(0.33f, 0.33f, 0.33f);
		}
	}
}
