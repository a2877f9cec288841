/*
 * Shows one leaderboard row. Assigning Data redraws the tile from it: name, formatted points,
 * formatted range and avatar URL. A null Data turns the row into an "Add Friend" slot with the
 * points and range labels hidden. Clicking the invite control opens the Facebook invite-friends
 * dialog.
 */
using UnityEngine;

public class LeaderboardTile : MonoBehaviour
{
	public UILabel pointsLabel;
	public UILabel rangeLabel;
	public UILabel nameLabel;
	public AvatarView avatar;
	
	private LeaderboardData _data;
	
	public LeaderboardData Data
	{
		get {
			return _data;
		}
		set {
			_data = value;
			
			UpdateView();
		}
	}

	private void OnDestroy()
	{
		if (avatar != null)
		{
			avatar.imageURL = string.Empty;
		}
		_data = null;
	}
	
	private void UpdateView()
	{
		// The null branch leaves the avatar's image URL as it was, so a tile reused for an empty
		// slot keeps its last picture.
		if(_data == null)
		{
			if(nameLabel!=null)
			{
				nameLabel.text = "Add Friend";
			}
			if(pointsLabel != null)
			{
				NGUITools.SetActive(pointsLabel.gameObject, false);
			}
			
			if(rangeLabel != null)
			{
				NGUITools.SetActive(rangeLabel.gameObject, false);
			}
			return;
		}
		
		if(nameLabel!=null)
		{
			nameLabel.text = _data.UserName;
		}
		
		if(pointsLabel != null)
		{
			pointsLabel.text = _data.FormatedPoints();
		}
		
		if(rangeLabel != null)
		{
			rangeLabel.text = _data.FormatedRange();
		}
		if(avatar != null)
		{
			avatar.imageURL = _data.Avatar;
		}

	}
	
	private void OnClickInvite()
	{
		FacebookController.Instance.ShowInviteFriends();
	}
}
