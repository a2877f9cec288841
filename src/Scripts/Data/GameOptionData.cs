/// <summary>
/// Mutable holder for one game option: an integer type plus amount, maximum, blind and pot values,
/// all doubles that default to 0. The constructors fill progressively more fields, and every
/// property has a public setter, so values can change after construction; Destroy does nothing.
/// </summary>
public class GameOptionData : IDestroyable
{
    private int _type;
    private double _amount;
    private double _maxAmount;
    private double _blindAmount;
    private double _potAmount;

    // Constructor
    public GameOptionData()
    {
    }

    public GameOptionData(int type) : this()
    {
        this._type = type;
    }

    public GameOptionData(int type, double amount) : this(type)
    {
        this._amount = amount;
    }

    /// <summary>
    /// Chains to the type-only constructor rather than the two-argument one, so the amount is
    /// assigned here along with the other three values.
    /// </summary>
    public GameOptionData(int type, double amount, double maxAmount, double blindAmount, double potAmount) : this(type)
    {
        this._amount = amount;
        this._maxAmount = maxAmount;
        this._blindAmount = blindAmount;
        this._potAmount = potAmount;
    }

	// Properties
    public int Type
    {
        get { return this._type; }
        set { this._type = value; }
    }
    public double Amount
    {
        get { return this._amount; }
        set { this._amount = value; }
    }
    public double MaxAmount 
    {
        get { return this._maxAmount; }
        set { this._maxAmount = value; }
    }
    public double BlindAmount 
    {
        get { return this._blindAmount; }
        set { this._blindAmount = value; }
    }
    public double PotAmount 
    {
        get { return this._potAmount; }
        set { this._potAmount = value; }
    }

	// Methods
	#region IDestroyable implementation

	public void Destroy()
	{
	}    

	#endregion
}
