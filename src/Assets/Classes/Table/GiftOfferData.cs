/*
 * Holds one gift offer read from a server object. The constructor reads only the giver's seat and
 * the gift: id, name, bonus and picture. The receiver seat, giver name and giver user id start at
 * -1 or empty and must be set later through their setters. Destroy drops the gift, so Gift returns
 * null afterwards.
 */
using SmartFoxClientAPI.Data;

// The "gift" object a player sends (GiftsTab.OnClickBuy): itemId, itemName, pic, bonus, sit (the giver's seat)
public class GiftOfferData : IDestroyable
{
	private int _giverSitNum = -1;
	private int _receiverSitNum = -1;
	private string _giverName = string.Empty;
	private int _giverUserId = -1;
	private GiftData _gift;

	public GiftOfferData(SFSObject data)
	{
		this._giverSitNum = (int)data.GetNumber("sit");
		this._gift = new GiftData((int)data.GetNumber("itemId"), data.GetString("itemName"), data.GetNumber("bonus"), data.GetString("pic"));
	}

	public int GiverSitNum
	{
		get { return this._giverSitNum; }
	}
	public int ReceiverSitNum
	{
		get { return this._receiverSitNum; }
		set { this._receiverSitNum = value; }
	}
	public string GiverName
	{
		get { return this._giverName; }
		set { this._giverName = value; }
	}
	public int GiverUserId
	{
		get { return this._giverUserId; }
		set { this._giverUserId = value; }
	}
	public GiftData Gift
	{
		get { return this._gift; }
	}

	public void Destroy()
	{
		this._gift = null;
	}
}
