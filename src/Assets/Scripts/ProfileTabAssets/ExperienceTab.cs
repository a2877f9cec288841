/*
 * Lays out a grid of ExperienceView tiles: the inspector's expView as id 0, plus one copy for each
 * xpStats key from 1 to 15. Each UpdateView fills the XP labels and every tile's Won count from
 * the profile data's Stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExperienceTab : BasicProfileTab {
	public UILabel currXPLabel;
	public UILabel levelLabel;
	public UILabel nextXPLabel;
	public ExperienceView expView;
	
	private IList<GameObject> _expViews = new List<GameObject>();
	
	protected override void Start ()
	{
		if (expView == null)
			return;
		
		// The template holds column 0 of row 0, so copies start at column 1 and wrap after column
		// 3, giving four per row. The fourth copy lands at column 0 of row 1: same x as the
		// template, y 73 lower.
		int row = 0;
		int col = 1;
		Vector3 origPos = expView.transform.localPosition;
		
		_expViews.Add(expView.gameObject);
		ExperienceView view = expView.GetComponent<ExperienceView>();
		if (view != null)
			view.Id = 0;
	
		foreach (KeyValuePair<int, KeyValuePair<int, string>> stat in GameConfig.xpStats)
		{
			if (stat.Key < 1 || stat.Key > 15)
				continue;
			
			GameObject go = NGUITools.AddChild(gameObject, expView.gameObject);
			if (go != null)
			{
				Vector3 pos = go.transform.localPosition;
				pos.x = origPos.x + col * 160;
				pos.y = origPos.y + row * -73;
				go.transform.localPosition = pos;
				
				view = go.GetComponent<ExperienceView>();
				if (view != null)
					view.Id = stat.Key;
				
				_expViews.Add(go);
				
				if (col < 3)
					col ++;
				else
				{
					col = 0;
					row ++;
				}
			};
		}
		
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		// The list includes the template expView, so that is destroyed too.
		foreach (GameObject go in _expViews)
		{
			if (go != null)
				NGUITools.Destroy(go);
		}
		_expViews = null;
		
		base.OnDestroy();
	}
	
	protected override void UpdateView()
	{
		base.UpdateView();
		
		if (currXPLabel != null)
			currXPLabel.text = _data == null ? "0" : Utility.NumberFormatRound(_data.Xp);
		
		// With no data, level 1 is shown and the next threshold comes from xpLevels[2].
		int level = _data == null ? 1 : _data.Level;
		if (levelLabel != null)
			levelLabel.text = level.ToString();
		
		if (nextXPLabel != null)
			nextXPLabel.text = Utility.NumberFormatRound(GameConfig.xpLevels[level + 1].Key);
		
		foreach (GameObject go in _expViews)
		{
			if (go == null)
				continue;
			
			ExperienceView view = go.GetComponent<ExperienceView>();
			if (view != null)
			{
				int id = view.Id;
				// Ids missing from Stats show "0".
				view.Won = (_data != null && _data.Stats.ContainsKey(id)) ? _data.Stats[id] : "0";
			}
		}
	}
}
