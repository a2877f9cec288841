/*
 * Reads the back end's daily bonus node into read-only values: the availability flag, the minutes
 * left, the streak length, and the bonus parts with their total. Numbers are parsed with the
 * invariant culture, and an empty or null value reads as 0.
 */
using System.Xml;
using System.Globalization;
using SmartFoxClientAPI.Util;

// The back end's dailyBonus node
public class DailyBonusData : IDestroyable, IXMLDeserializable
{
	private bool _isBonus;
	private int _timeLeft;
	private int _consecDays;
	private double _bonusVIP;
	private double _bonusBase;
	private double _bonusTeam;
	private double _consecDaysBonus;
	private double _bonusTotal;

	public DailyBonusData(XmlNode data)
	{
		this.DeserializeXML(data);
	}

	public bool IsBonus
	{
		get { return this._isBonus; }
	}
	// minutes to the next bonus
	public int TimeLeft
	{
		get { return this._timeLeft; }
	}
	public int ConsecDays
	{
		get { return this._consecDays; }
	}
	public double BonusVIP
	{
		get { return this._bonusVIP; }
	}
	public double BonusBase
	{
		get { return this._bonusBase; }
	}
	public double BonusTeam
	{
		get { return this._bonusTeam; }
	}
	public double ConsecDaysBonus
	{
		get { return this._consecDaysBonus; }
	}
	public double BonusTotal
	{
		get { return this._bonusTotal; }
	}

	private static double GetNumber(XmlNode data, string path)
	{
		string value = XmlUtil.GetString(data, path);
		return string.IsNullOrEmpty(value) ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
	}

	public void DeserializeXML(XmlNode data)
	{
		// A null node leaves every field at its default, meaning no bonus and all numbers 0.
		if (data == null) return;

		// Only the exact text 1 means a bonus is available, so true or 0 both read as false.
		this._isBonus = XmlUtil.GetString(data, "./isBonus") == "1";
		// The cast to int drops any fraction, so 12.9 minutes becomes 12.
		this._timeLeft = (int)GetNumber(data, "./timeLeft");
		this._consecDays = (int)GetNumber(data, "./consecDays");
		this._bonusVIP = GetNumber(data, "./bonusVIP");
		this._bonusBase = GetNumber(data, "./bonusBase");
		this._bonusTeam = GetNumber(data, "./bonusTeam");
		this._consecDaysBonus = GetNumber(data, "./consecDaysBonus");
		this._bonusTotal = GetNumber(data, "./bonusTotal");
	}

	public void Destroy()
	{
	}
}
