/*
 * Shows one experience stat. Setting Id redraws the name, the "(+N XP)" reward text and the "xp-"
 * icon from GameConfig.xpStats, while Won rewrites only its own label.
 */
using UnityEngine;

public class ExperienceView : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel wonLabel;
	public UILabel rewardLabel;
	public UISprite icon;
	
	private int _id = 0;
	private string _won = string.Empty;
	
	
	public int Id
	{
		get { return _id; }
		set
		{
			_id = value;
			UpdateView();
		}
	}
	
	public string Won
	{
		get { return _won; }
		set
		{
			_won = value;
			if (wonLabel != null)
				wonLabel.text = _won;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		UpdateView();
	}
	
	void UpdateView()
	{
		// Ids absent from xpStats leave every label as it was.
		if (!GameConfig.xpStats.ContainsKey(_id))
			return;
		
		if (wonLabel != null)
			wonLabel.text = _won;
		
		if (nameLabel != null)
			nameLabel.text = GameConfig.xpStats[_id].Value;
		
		if (rewardLabel != null)
			rewardLabel.text = "(+" + GameConfig.xpStats[_id].Key + " XP)";
		
		if (icon != null)
			icon.spriteName = "xp-" + _id;
	}
}
