/*
 * Holds one achievement-unlock message from the server. The constructor passes the SFSObject to
 * DeserializeObject, which fills the seat number, user id and achievement ids only when "_cmd" is
 * "ua". For null or any other command the defaults remain: seat -1, user 0 and an empty id list.
 */
using System.Collections;
using SmartFoxClientAPI.Data;
using System.Collections.Generic;

public class AchievementUnlockData : IDestroyable
{
	private int _userId;
	private int _sitNum = -1;
	private IList<int> _achievIds = new List<int>();

	// Constructor
	public AchievementUnlockData(SmartFoxClientAPI.Data.SFSObject data)
	{
		this.DeserializeObject(data);
	}

	public IList<int> AchievIds 
	{
		get { return this._achievIds; }
	}
	public int SitNum 
	{
		get { return this._sitNum; }
	}
	public int UserId 
	{
		get { return this._userId; }
	}

	// Methods
	public void DeserializeObject(SmartFoxClientAPI.Data.SFSObject data)
	{
		// No data
		if (data == null) return;

		// Wrong cmd
		if (data.GetString("_cmd") != "ua") return;

		// Sit num
		this._sitNum = (int)data.GetNumber("sit");

		// User Id
		this._userId = (int)data.GetNumber("uid");

		// Achievements IDs
		SFSObject achievs = data.GetObj("db");

		ICollection keys = achievs.Keys();

		foreach (object key in keys)
		{
			// Only the values under "db" are used, each read as a string and parsed; a non-numeric
			// value makes int.Parse throw.
			int id = int.Parse(achievs.GetString(key.ToString()));

			this._achievIds.Add(id);
		}
	}	

	#region IDestroyable implementation

	public void Destroy()
	{
		// After Destroy, AchievIds returns null.
		this._achievIds = null;
	}	

	#endregion
}
