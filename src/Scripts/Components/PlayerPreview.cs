/*
 * Shows a player's short name, formatted chips and avatar image. Assigning Data refreshes all
 * three at once, and with no data each is set to an empty string.
 */
using UnityEngine;

public class PlayerPreview : MonoBehaviour 
{
	public UILabel nameLabel;
	public UILabel chipsLabel;
	public Avatar avatar;

	private PlayerData _data;

	public PlayerData Data
	{
		get {return _data;}
		set {
			_data = value;
		
			UpdateView();
		}
	}

	void Awake()
	{
		UpdateView();
	}

	void OnDestroy()
	{
		_data = null;
	}

	private void UpdateView()
	{
		if (nameLabel != null) {
			nameLabel.text = _data != null ? _data.ShortName : string.Empty;
		}
		if (chipsLabel != null) {
			chipsLabel.text = _data != null ? _data.FormattedChips() : string.Empty;
		}
		
		if(avatar != null) {
			avatar.imageURL = _data != null ? _data.Avatar : string.Empty;
		}
	}
}
