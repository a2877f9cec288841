/// <summary>
/// Tracks the dollar amount of one chip pile identified by an index. Setting Amount raises onUpdate
/// when a handler is attached, while the constructors assign the amount without raising it.
/// FormatAmount and FormatChips pass the amount to Utility for display text.
/// </summary>
public class ChipsPileData : IDestroyable
{
	private int _index = -1;
	private double _amount;

	// Delegates
	public delegate void OnUpdateDelegate();


	// Events
	public event OnUpdateDelegate onUpdate;

	// Constructor
	public ChipsPileData(int index)
	{
		this._index = index;
	}

	public ChipsPileData(int index, double amount) : this(index)
	{
		this._amount = amount;
	}

	// Properties
	public double Amount 
	{
		get { return this._amount; }
		set 
		{
			this._amount = value;
			if (onUpdate != null) onUpdate();
		}
	}
	public int Index 
	{
		get { return this._index; }
	}

	// Methods
	public string FormatAmount()
	{
		return "$" + Utility.NumberFormatRound(this._amount);
	}

	public System.Collections.Generic.IList<string> FormatChips()
	{
		return Utility.ChipsPileRound(this._amount);
	}

	#region IDestroyable implementation

	public void Destroy()
	{
	}

	#endregion
}
