/// <summary>
/// Fills the lobby labels, avatar and level bar from the player's own profile. It refreshes
/// whenever the profile raises onUpdate and unsubscribes in OnDestroy. Each field is written only
/// if its widget is assigned.
/// </summary>
public class UserViewInLobby : UnityEngine.MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel balanceLabel;
    public AvatarView avatar;
    public UILabel clubLabel;
    public UILabel levelLabel;
    public UISlider levelProgressBar;

    private UserData _data;

    private void Start()
    {
        _data = UserList.Instance.MyProfile;
        if (_data != null)
        {
            _data.onUpdate += UpdateView;
        }
        UpdateView();
    }

	private void OnDestroy()
	{
		if(_data != null)
		{
			_data.onUpdate -= UpdateView;
			_data = null;
		}
	}

    private void UpdateView()
    {
        if (_data == null)
        {
            return;
        }

        if (nameLabel != null)
        {
            nameLabel.text = _data.ShortName;
        }
        if (balanceLabel != null)
        {
            balanceLabel.text = "$" + Utility.NumberFormat(_data.Points);
        }
        if (avatar != null)
        {
            avatar.imageURL = _data.Avatar;
        }
        if (clubLabel != null)
        {
            clubLabel.text = _data.ClubName;
        }
        if (levelLabel != null)
        {
            levelLabel.text = "Lvl " + _data.Level.ToString();
        }
        if (levelProgressBar != null)
        {
            // Progress is experience divided by the threshold of the next level: 150 xp against a
            // next-level key of 300 gives 0.5.
            levelProgressBar.sliderValue = (float)_data.Xp / GameConfig.xpLevels[_data.Level + 1].Key;
        }
    }
}
