/// <summary>
/// Reads a jackpot-won server message. The constructor hands the SFSObject to DeserializeObject,
/// which copies the name, picture URL and amount only when "_cmd" is "jackpotWon". For null or
/// other commands the defaults remain: name "Player", an empty URL and amount 0.
/// </summary>
public class JackpotWinnerData : IDestroyable
{
	private double _amount;
	private string _name = "Player";
	private string _avatarURL = string.Empty;

	// Constructor
	public JackpotWinnerData(SmartFoxClientAPI.Data.SFSObject data)
	{
		this.DeserializeObject(data);
	}

	// Properties
	public double Amount
	{
		get { return this._amount; }
	}
	public string AvatarURL
	{
		get { return this._avatarURL; }
	}
	public string Name
	{
		get { return this._name; }
	}

	// Methods
	public void DeserializeObject(SmartFoxClientAPI.Data.SFSObject data)
	{
		// No data
		if (data == null) return;

		// Wrong cmd
		if (data.GetString("_cmd") != "jackpotWon") return;

		// User Name
		this._name = data.GetString("name");

		// Pic url
		this._avatarURL = data.GetString("pic");

		// Amount
		this._amount = data.GetNumber("jackpot");
	}
	#region IDestroyable implementation

	public void Destroy()
	{
	}

	#endregion
}
