/*
 * One seat's view: the player preview is shown only while Data is non-null, and it gets the same
 * data.
 */
using UnityEngine;

public class SitPreview : MonoBehaviour 
{
	public PlayerPreview playerView;

	private PlayerData _data;
	public PlayerData Data
	{
		get {return _data;}
		set {
			_data = value;

			if (playerView != null) {
				NGUITools.SetActive (playerView.gameObject, _data != null);
				playerView.Data = _data;
			}
		}
	}

	void OnDestroy()
	{
		_data = null;
	}
}
