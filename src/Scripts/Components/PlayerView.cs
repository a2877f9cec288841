/*
 * Displays a player's short name, formatted chips and avatar URL from PlayerData. Setting Data
 * moves the onUpdateChips subscription to the new data and redraws everything; chip updates
 * refresh only the chips label. Null data blanks all fields, as in Awake before data is set.
 */
using UnityEngine;
using System;

public class PlayerView : MonoBehaviour 
{
	public UILabel nameLabel;
	public UILabel chipsLabel;
	public Avatar avatar;

	private PlayerData _data;

	public PlayerData Data
	{
		get {return _data;}
		set {

			if(_data != null) 
			{
				_data.onUpdateChips -= OnUpdateChips;
			}
			_data = value;
			if(_data != null) 
			{
				_data.onUpdateChips += OnUpdateChips;
			}
			UpdateView();
		}
	}

	void Awake()
	{
		UpdateView();
	}

	void OnDestroy()
	{
		if(_data != null) 
		{
			_data.onUpdateChips -= OnUpdateChips;
			_data = null;
		}
	}

	private void UpdateView()
	{
		if (nameLabel != null) 
		{
			nameLabel.text = _data != null ? _data.ShortName : string.Empty;
		}

		OnUpdateChips();
		
		if(avatar != null) 
		{
			avatar.imageURL = _data != null ? _data.Avatar : string.Empty;
		}
	}

	private void OnUpdateChips()
	{
		OnUpdateChips(0);
	}

	/// <summary>
	/// The chips argument is ignored; the text is always read again from _data.
	/// </summary>
	private void OnUpdateChips(double chips)
	{
		if (chipsLabel != null) 
		{
			chipsLabel.text = _data != null ? _data.FormattedChips() : string.Empty;
		}
	}
}
