/*
 * Shows one settings entry chosen by Type. The Type setter refreshes the label and icon from
 * GameConfig lookups, and a click raises onClick with this view as its argument.
 */
using System;
using UnityEngine;

public class SettingsItemView : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite icon;
	
	public delegate void OnClickDelegate(SettingsItemView item);
	public event OnClickDelegate onClick;
	
	
	private int _type = -1;
	public int Type
	{
		get { return _type; }
		set
		{
			_type = value;
			UpdateView();
		}
	}
	
	protected void Start()
	{
	
	}
	
	protected void UpdateView()
	{
		// -1 means no type has been assigned yet, so nothing is drawn.
		if(_type == -1) return;
		
		if(nameLabel != null)
		{
			string suffix = string.Empty;
			if(_type == GameConfig.SETTINGS_TYPE_SOUND)
			{
				// Toggle entries show their stored preference: "1" appends " On", and any other
				// value appends " Off".
				suffix = GameParams.Instance.GetPreference("sounds").ToString() == "1" ? " On" : " Off";
			}
			else if(_type == GameConfig.SETTINGS_TYPE_VIBRATE)
			{
				suffix = GameParams.Instance.GetPreference("vibration").ToString() == "1" ? " On" : " Off";
			}
			// Types missing from settingLabels get an empty label.
			nameLabel.text = GameConfig.settingLabels.ContainsKey(_type) ? GameConfig.settingLabels[_type] + suffix : string.Empty;
		}
		
		if(icon != null && GameConfig.settingIcons.ContainsKey(_type))
		{
			icon.spriteName = GameConfig.settingIcons[_type];
		}
	}
	
	private void OnClickItem()
	{
		if(onClick != null) onClick(this);
	}
}
