/*
 * One row of the room list. It fills five labels from the room data held by the base class and
 * refreshes only the players column when the count changes. Selecting a row turns its labels
 * yellow and calls OnClickPlay; deselecting turns them white without that call.
 */
using UnityEngine;

public class RoomListRow : RoomPreview
{
	public UILabel nameLabel;
	public UILabel stakesLabel;
	public UILabel playersLabel;
	public UILabel minBuyInLabel;
	public UILabel maxBuyInLabel;

	public UISlicedSprite background;

	private bool _selected = false;

	public bool Selected
	{
		get {return _selected;}
		set {
			_selected = value;

			if (nameLabel != null) {
				nameLabel.color = value ? Color.yellow : Color.white;
			}
			if (stakesLabel != null) {
				stakesLabel.color = value ? Color.yellow : Color.white;
			}
			if (playersLabel != null) {
				playersLabel.color = value ? Color.yellow : Color.white;
			}
			if (minBuyInLabel != null) {
				minBuyInLabel.color = value ? Color.yellow : Color.white;
			}
			if (maxBuyInLabel != null) {
				maxBuyInLabel.color = value ? Color.yellow : Color.white;
			}

			if (_selected) {
				OnClickPlay();
			}
		}
	}

	protected override void UpdateView ()
	{
		if (nameLabel != null) {
			nameLabel.text = _data != null ? _data.Name : string.Empty;
		}
		if (stakesLabel != null) {
			stakesLabel.text = _data != null ? _data.FormatedStakes() : string.Empty;
		}
		if (playersLabel != null) {
			playersLabel.text = _data != null ? _data.FormatedPlayers() : string.Empty;
		}
		if (minBuyInLabel != null) {
			minBuyInLabel.text = _data != null ? _data.FormatedMinBuyIn() : string.Empty;
		}
		if (maxBuyInLabel != null) {
			maxBuyInLabel.text = _data != null ? _data.FormatedMaxBuyIn() : string.Empty;
		}

		// Odd-indexed rows get a transparent background, so rows alternate. For example, index 3
		// gives 3 & 1 = 1.
		if (background != null && (_index & 1) != 0) {
			background.alpha = 0f;
		}
	}

	/// <summary>
	/// Only the players text is rewritten here; the other labels keep their values.
	/// </summary>
	protected override void OnPlayersCountUpdate (int count)
	{
		if (playersLabel != null) {
			playersLabel.text = _data != null ? _data.FormatedPlayers() : string.Empty;
		}
	}
}
