/// <summary>
/// Parses a "lottery" server message into credits ("cr") and balance ("pts"), leaving both at 0 for
/// null input or other commands.
/// </summary>
public class LotteryData : IDestroyable
{
	private double _credits;
	private double _balance;

	// Constructor
	public LotteryData(SmartFoxClientAPI.Data.SFSObject data)
	{
		this.DeserializeObject(data);
	}

	// Properties
	public double Balance
	{
		get { return this._balance; }
	}
	public double Credits
	{
		get { return this._credits; }
	}

	// Methods
	public void DeserializeObject(SmartFoxClientAPI.Data.SFSObject data)
	{
		// No data
		if (data == null) return;

		// Wrong cmd
		if (data.GetString("_cmd") != "lottery") return;

		// Credits
		this._credits = data.GetNumber("cr");

		// Balance
		this._balance = data.GetNumber("pts");
		// Side effect: the message's jackpot value goes to the shared GameParams singleton and is
		// not kept on this object.
		GameParams.Instance.GlobalJackpot = data.GetNumber("jackpot");
	}

	#region IDestroyable implementation

	public void Destroy()
	{
	}

	#endregion IDestroyable implementation
}
