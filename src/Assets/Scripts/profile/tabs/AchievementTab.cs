/*
 * Profile tab listing every achievement in GameConfig.achievements as a view in a draggable grid.
 * All views start locked. UpdateView unlocks those whose ids appear in the profile's Achievs. The
 * views are built before base.Start, whose UpdateView call then applies the unlock states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementTab : BasicProfileTab {
	
	public AchievementView tileView;
	public UIDraggablePanel panel;
	public UIGrid grid;
	
	private IList<GameObject> _achievViews = new List<GameObject>();
	protected override void Start()
	{
		// If any of these references is missing, Start returns before base.Start, so no unlock
		// pass runs from Start.
		if(grid == null || tileView == null || panel == null) return;
		foreach(KeyValuePair<int, string> item in GameConfig.achievements)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, tileView.gameObject);
			if(go != null)
			{
				AchievementView view = go.GetComponent<AchievementView>();
				if(view != null)
				{
					// Views start locked here; unlock states come from the later UpdateView call.
					view.SetData(item.Key, item.Value, false);
				}
				_achievViews.Add(go);
				
				UIDragPanelContents dpc = go.GetComponent<UIDragPanelContents>();
				if(dpc != null)
				{
					dpc.draggablePanel = panel;
				}
			}
		}
		
		grid.Reposition();
		panel.ResetPosition();
		
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		foreach(GameObject go in _achievViews)
		{
			if(go != null)
			{
				NGUITools.Destroy(go);
			}
		}
		
		// The list is cleared to null before base.OnDestroy clears the profile data.
		_achievViews = null;
		
		base.OnDestroy();
	}
	
	protected override void UpdateView()
	{
		base.UpdateView();
		
		foreach(GameObject go in _achievViews)
		{
			if(go == null) continue;
			
			AchievementView av = go.GetComponent<AchievementView>();
			if(av != null)
			{
				// A null profile leaves every achievement locked.
				av.Unlocked = _data != null ? _data.Achievs.Contains(av.Id):false;
			}
		}
	}
}
