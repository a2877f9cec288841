/// <summary>
/// Gives each member the value of the matching LeaderboardList type constant.
/// </summary>
public enum LeaderboardType
{
	FRIEND = LeaderboardList.TYPE_FRIENDS,
	WORLD = LeaderboardList.TYPE_WORLD,
	COUNTRY = LeaderboardList.TYPE_COUNTRY
}
