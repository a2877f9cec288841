/*
 * Holds one chips package parsed from a back-end XML node and, once the store answers, the
 * matching store product. IdForStore builds the id that the store is queried with and matched
 * against, so id 3 with 5000 chips gives chips_5000_3.
 */
using System.Xml;
using System.Globalization;
using SmartFoxClientAPI.Util;

// <package><id/><chips/><price/></package> of the back end's paymentPackages
public class ChipsPackageData : IDestroyable, IXMLDeserializable
{
	private string _id = string.Empty;
	private double _chips;
	private string _price = string.Empty;
	private GoogleSkuInfo _storeProduct = null;

	public ChipsPackageData(XmlNode data)
	{
		this.DeserializeXML(data);
	}

	public string Id
	{
		get { return this._id; }
	}
	public double Chips
	{
		get { return this._chips; }
	}
	public string Price
	{
		get { return this._price; }
	}
	public GoogleSkuInfo StoreProduct
	{
		get { return this._storeProduct; }
		set { this._storeProduct = value; }
	}

	public string IdForStore()
	{
		// A fractional chips count is rounded to a whole number, so 999.6 gives chips_1000_
		// followed by the id.
		return "chips_" + this._chips.ToString("0") + "_" + this._id;
	}

	public string IconName()
	{
		return "chips-package-" + this._id;
	}

	public void DeserializeXML(XmlNode data)
	{
		if (data == null) return;

		this._id = XmlUtil.GetString(data, "./id");
		// A chips text that isn't a number throws FormatException here and stops the constructor.
		this._chips = double.Parse(XmlUtil.GetString(data, "./chips"), CultureInfo.InvariantCulture);
		this._price = XmlUtil.GetString(data, "./price");
	}

	public void Destroy()
	{
		this._storeProduct = null;
	}
}
