using SmartFoxClientAPI.Data;

// The "gotGift" object sent to the table when a gift is accepted (GiftOfferPanel.OnClickAccept):
// itemName, pic, bonus, senderSit, sit (the receiver's seat), giverName
public class FreeGiftData : IDestroyable
{
	private int _fromSitNum = -1;
	private int _toSitNum = -1;
	private GiftData _gift;

	public FreeGiftData(SFSObject data)
	{
		this._fromSitNum = (int)data.GetNumber("senderSit");
		this._toSitNum = (int)data.GetNumber("sit");
		this._gift = new GiftData(-1, data.GetString("itemName"), data.GetNumber("bonus"), data.GetString("pic"));
	}

	public int FromSitNum
	{
		get { return this._fromSitNum; }
	}
	public int ToSitNum
	{
		get { return this._toSitNum; }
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
