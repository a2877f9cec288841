using System.Collections.Generic;

/// <summary>
/// This class saves the cards of a hand and the evaluation obtained.
/// </summary>
public class HandData : IDestroyable
{
	// Variables
	private int _rank;
	private IList<CardData> _cards = new List<CardData>();
	private IList<int> _cardValues = new List<int>();

	// Properties
	public IList<CardData> Cards 
	{
		get { return this._cards; }
		set { this._cards = value; }
	}
	public int Rank 
	{
		get { return this._rank; }
		set { this._rank = value; }
	}
	public IList<int> CardValues
	{
		get { return this._cardValues; }
		set { this._cardValues = value; }
	}

	// Constructor
	public HandData(){}

	public HandData(string encodedHand) : this()
	{
		this.DecodeHand(encodedHand);
	}

	public HandData(IList<CardData> cards) : this()
	{
		if (cards != null)
		{
			for (int i = 0; i < cards.Count; i++)
			{
				this._cards.Add(cards[i]);
			}
		}
	}

	public HandData(IList<CardData> cards1, IList<CardData> cards2) : this(cards1)
	{
		if (cards2 != null)
		{
			for (int i = 0; i < cards2.Count; i++)
			{
				this._cards.Add(cards2[i]);
			}
		}
	}

	// Methods
	/// <summary>
	/// Decodes a hand.
	/// </summary>
	/// <param name="encodedHand">A text with the hand data. This variable comes from the server.
	/// It has to be formatted with the methods: 
	/// encode_piece_int2char and encode_digit_int2char from the game server.</param>
	public void DecodeHand(string encodedHand)
	{
		if (string.IsNullOrEmpty(encodedHand) || encodedHand.Length < 11) return;

		this._cardValues.Clear();
		
		this._rank = int.Parse(encodedHand.Substring(0, 1));
		
		// Cards (0-10), begin at position 1 and step every 2 characters
		for (int i = 1; i < encodedHand.Length; i += 2)
		{
			int cardValue = int.Parse(encodedHand.Substring(i, 2));
			this._cardValues.Add(cardValue);
		}
    }
	#region IDestroyable implementation

	/// <summary>
	/// Destroys the object.
	/// </summary>
	public void Destroy()
	{
		this._cardValues = null;
		this._cards = null;
	}

    #endregion

	/// <summary>
	/// A textual representation for debugging purposes.
	/// </summary>
	public override string ToString()
	{
		string output = "<HandData>\nCards:\n";
		for (int i = 0; i < this._cards.Count; i++)
		{
			output += this._cards[i].ToString() + "\n";
		}
		output += "Rank:" + this.Rank;

		return output;
	}
}
