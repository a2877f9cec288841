/*
 * Holds a numeric interval with a step, either set directly or read from an XML node's min, max
 * and step attributes, and tests values against it inclusively.
 */
using System.Xml;
using System.Globalization;

public class Range : IXMLDeserializable
{
	private double _min;
	private double _max;
	private double _step;

	// Constructor
	public Range()
	{
	}

	public Range(XmlNode data) : this()
	{
		this.DeserializeXML(data);
	}

	public Range(double min, double max) : this ()
	{
		this._min = min;
		this._max = max;
	}

	public Range(double min, double max, double step) : this(min, max) 
	{
		this._step = step;
	}

	// Properties
	public double Max
	{
		get { return this._max; }
		set { this._max = value; }
	}
	public double Min
	{
		get { return this._min; }
		set { this._min = value; }
	}
	public double Step
	{
		get { return this._step; }
		set { this._step = value; }
	}

	/// <summary>
	/// Returns a separate Range, so changing the copy leaves this one untouched.
	/// </summary>
	public Range Clone()
	{
		return new Range(this._min, this._max, this._step);
	}

	// Methods
	public bool withinRange(double value)
	{
		return value >= this._min && value <= this._max;
	}

    #region IXMLDeserializable implementation

    public void DeserializeXML(XmlNode data)
    {
		if (data == null) return;

		// The invariant culture keeps a dot as the decimal separator whatever the device locale.
		this._step = double.Parse(data.Attributes.GetNamedItem("step").Value, CultureInfo.InvariantCulture);
		this._min = double.Parse(data.Attributes.GetNamedItem("min").Value, CultureInfo.InvariantCulture);
		this._max = double.Parse(data.Attributes.GetNamedItem("max").Value, CultureInfo.InvariantCulture);

		// A max of 0 below min means no upper limit: min 100 with max 0 becomes max
		// double.MaxValue, while min 0 with max 0 stays as read.
		if (this._max == 0 && this._max < this._min)
		{
			this._max = double.MaxValue;
		}
    }

    #endregion
}
