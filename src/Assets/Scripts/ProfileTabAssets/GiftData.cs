using SmartFoxClientAPI.Data;

public class GiftData : IDestroyable
{
	private int _id = -1;
	private string _name = string.Empty;
	private double _price;
	private double _bonus;
	private string _iconURL = string.Empty;

	// An item of the gifts catalogue: id, name, price, bonus, icon (file on GameConfig.ICONS_HOST)
	public GiftData(SFSObject data)
	{
		this._id = (int)data.GetNumber("id");
		this._name = data.GetString("name");
		this._price = data.GetNumber("price");
		this._bonus = data.GetNumber("bonus");
		// The icon is stored as the host plus the file name as sent.
		this._iconURL = GameConfig.ICONS_HOST + data.GetString("icon");
	}

	// A gift as players send it to each other
	public GiftData(int id, string name, double bonus, string iconURL)
	{
		// Price stays 0 here, so FormattedPrice gives "$" and a formatted zero.
		this._id = id;
		this._name = name;
		this._bonus = bonus;
		this._iconURL = iconURL;
	}

	public int Id
	{
		get { return this._id; }
	}
	public string Name
	{
		get { return this._name; }
	}
	public double Bonus
	{
		get { return this._bonus; }
	}
	public string IconURL
	{
		get { return this._iconURL; }
	}
	// the icon's file name without extension
	public string SpriteName
	{
		// For example ".../bottle.png" gives "bottle".
		get { return System.IO.Path.GetFileNameWithoutExtension(this._iconURL); }
	}

	public string FormattedPrice()
	{
		return "$" + Utility.NumberFormatRound(this._price);
	}

	public void Destroy()
	{
	}
}
