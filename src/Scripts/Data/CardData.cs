/// <summary>
/// This class saves the value of the suit and the value of the cards.
/// </summary>
public class CardData : IDestroyable
{
	// Constants
	public const string BLANK_CARD = "cards-back";

	// Variables
	private int _suit = -1;
	private int _value = -1;
	private bool _isWinning = true;

	// Delegates
	public delegate void OnUpdateDelegate();

    // Events
    public event OnUpdateDelegate onUpdate;

	// Properties
	public int Suit
	{
		get { return this._suit; }
		set 
		{
			// Check valid card suit and only update if it's valid.
			if (GameConfig.cardSuits.ContainsKey(value))
			{
				this._suit = value;
				// Unknown suits are ignored silently and raise no onUpdate.
				if (onUpdate != null) onUpdate();
			}
		}
	}
	public int Value
	{
		get { return this._value; }
		set 
		{
			// Check value card value and only update if it's valid.
			if (GameConfig.cardValues.ContainsKey(value))
			{
				this._value = value;
				if (onUpdate != null) onUpdate();
			}
		}
	}
	public bool IsWinning
	{
		get { return this._isWinning; }
		set 
		{
			this._isWinning = value;
			if (onUpdate != null) onUpdate();
		}
	}

	// Constructor
	public CardData() { }
	/// <summary>
	/// Stores suit and value as given, without the GameConfig check the setters apply and without
	/// raising onUpdate.
	/// </summary>
	public CardData(int suit, int value)
	{
		this._suit = suit;
		this._value = value;
	}

	// Methods
	/// <summary>
	/// Check valid hand (suit and value), could be used to check null or void card
	/// </summary>
	public bool IsValid()
	{
		// Only detects the -1 defaults; a value set through the constructor may still have no name
		// in GameConfig.
		return this._suit != -1 && this._value != -1;
	}

	/// <summary>
	/// Deserializes the bonus card.
	/// </summary>
	/// <param name="data">Data.</param>
	public void DeserializeBonusCard(string data)
	{
		if (string.IsNullOrEmpty(data)) return;

		string[] parts = data.Split('-');
		
		if (parts.Length > 1)
		{
			// The serialized suit is one-based, hence the minus one: "3-12" gives Suit 2 and Value
			// 12 if GameConfig knows both. Each setter raises onUpdate, so this can fire twice.
			// Non-numeric parts make int.Parse throw.
			this.Suit = int.Parse(parts[0]) - 1;
			this.Value = int.Parse(parts[1]);
		}
	}

	/// <summary>
	/// Serialize Bonus Card
	/// </summary>
	/// <returns></returns>
	public string SerializeBonusCard()
	{
		// Inverse of DeserializeBonusCard; an unset card gives "0--1".
		return (this._suit + 1) + "-" + this._value;
	}

	/// <summary>
	/// Return the sprite name of the card.
	/// </summary>
	public string GetSpriteName()
	{
		string spriteName = "cards-";
		string suitName = this.GetSuitName();
		
		// An unknown suit or value yields BLANK_CARD rather than a partial name.
		if (suitName == string.Empty)
		{
			spriteName = BLANK_CARD;
		}
		else
		{
			spriteName += suitName;
		}

		if (spriteName != BLANK_CARD)
		{
			string valueName = this.GetValueName();

			// If not valid
			if (valueName == string.Empty)
			{
				spriteName = BLANK_CARD;
			}
			else
			{
				spriteName += "-" + valueName;
			}
		}
		
		return spriteName;
	}
	
	public string GetBonusSpriteName()
	{
		return "bonus-" + this.GetSpriteName();
	}

	/// <summary>
	/// Returns the name of the suit.
	/// </summary>
	public string GetSuitName()
	{
		return GameConfig.cardSuits.ContainsKey(this._suit)?GameConfig.cardSuits[this._suit].ToLower():string.Empty;
	}
	
	/// <summary>
	/// Returns the name of the card.
	/// </summary>
	/// <returns>The value name.</returns>
	public string GetValueName()
	{
		return GameConfig.cardValues.ContainsKey(this._value)?GameConfig.cardValues[this._value].ToLower():string.Empty;
	}

	#region IDestroyable implementation

	public void Destroy()
	{
	}

	#endregion

	public override string ToString ()
	{
		return string.Format ("<CardData> Suit: {0} Value: {1}", this.GetSuitName (), this.GetValueName ());
	}
}
