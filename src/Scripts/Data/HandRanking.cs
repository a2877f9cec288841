/*
 * Ranks poker hands built from shared and private cards and describes them in text. GetBestHand
 * and GetWorstHand call CreateCombinations, which joins each two-card subset of the private cards
 * with each three-card subset of the shared cards, or smaller subsets when fewer cards are given.
 * DetectCombination then sets each such hand's Rank and reorders its Cards by significance.
 * CompareCombinations sorts the hands and relies on that reordering to compare them card by card.
 * CombinationToString reruns DetectCombination and reads the description off the sorted cards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combination class.
/// Combination (Royal Flush, Straight Flush ...). From this class we have access to
/// the textual description between different hands.
/// </summary>
public class HandRanking : MonoBehaviour
{
	// Constants    
	private const int CCK_EMPTY           = -1;
	/// <summary>
	/// Rank codes are compared numerically, so a higher code beats a lower one; codes 0 to 10 also
	/// index CombinationsMap.
	/// </summary>
	private const int CCK_HIGH_CARD        = 0;
	private const int CCK_ONE_PAIR         = 1;
	private const int CCK_TWO_PAIR         = 2;
	private const int CCK_3_OF_A_KIND      = 3;
	private const int CCK_STRAIGHT         = 4;
	private const int CCK_FLUSH            = 5;
	private const int CCK_FULL_HOUSE       = 6;
	private const int CCK_4_OF_A_KIND      = 7;
	private const int CCK_STRAIGHT_FLUSH   = 8;
	private const int CCK_ROYAL_FLUSH      = 9;
	private const int CCK_LO_COMBINATION  = 10;

	/// <summary>
	/// C_HI and C_LO pick high or low evaluation; the CC_ values are the results CompareCards and
	/// CompareCombinations return to Sort.
	/// </summary>
	private const int C_HI            = 1;
	private const int C_LO            = 0;
	private const int S_ASCENDING     = 1;
	private const int S_DESCENDING    = 0;
	private const int CC_GREATER      = 1;
	private const int CC_EQUAL        = 0;
	private const int CC_LESS        = -1;
	
	/// <summary>
	/// Values as stored in CardData, with the ace at 14; a low ace is handled by moving it last,
	/// not by revaluing it.
	/// </summary>
	private const int CV_LO_ACE  = 1;
	private const int CV_2		 = 2;
	private const int CV_3		 = 3;
	private const int CV_4		 = 4;
	private const int CV_5		 = 5;
	private const int CV_6		 = 6;
	private const int CV_7		 = 7;
	private const int CV_8		 = 8;
	private const int CV_9		 = 9;
	private const int CV_10		 = 10;
	private const int CV_JACK	 = 11;
	private const int CV_QUEEN	 = 12;
	private const int CV_KING	 = 13;
	private const int CV_ACE	 = 14;

	/// <summary>
	/// Indexed by rank code, so its order must match the CCK_ constants.
	/// </summary>
	private static string[] CombinationsMap = new string[] {"High card", "One pair", "Two pair", "Three of a kind", "Straight", "Flush", "Full House", "Four of a kind", "Straight Flush", "Royal Flush", "LoCards"};
	private static string[] CardsMap = new string[] {"?", "?", "deuce", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "jack", "queen", "king", "ace"};

    /// <summary>
    /// An ascending sort followed by a reverse puts the strongest hand first; returns null when
    /// there are no private cards.
    /// </summary>
    public static HandData GetBestHand(IList<CardData> commCards, IList<CardData> userCards)
    {
        List<HandData> hands = CreateCombinations(commCards, userCards, C_HI);
        if(hands == null || hands.Count == 0) return null;

        hands.Sort(CompareCombinations);
        hands.Reverse();
        return hands[0];
    }

    /// <summary>
    /// In C_LO mode only low-qualifying hands are kept, so null also means there is no qualifying
    /// low; the ascending sort puts the hand with the lowest leading values first.
    /// </summary>
    public static HandData GetWorstHand(IList<CardData> commCards, IList<CardData> userCards)
    {
		List<HandData> hands = CreateCombinations(commCards, userCards, C_LO);
        if(hands == null || hands.Count == 0) return null;
		
        hands.Sort(CompareCombinations); 
		
        return hands[0];
    }

    /// <summary>
    /// Private cards come first in each hand. Example: 4 private and 5 shared cards give 6 times
    /// 10, so 60 hands; with no shared cards, each private subset stands alone as a hand.
    /// </summary>
    private static List<HandData> CreateCombinations(IList<CardData> commCards, IList<CardData> userCards, int HiLo)
    {
        if(userCards == null || userCards.Count == 0) return null;
        
        IList<IList<CardData>> commCardCombinations  = new List<IList<CardData>>();
        IList<IList<CardData>> userCardCombinations = new List<IList<CardData>>();
		List<HandData> hands = new List<HandData>();

        if(commCards != null && commCards.Count > 0)
        {
			// Without shared cards this list stays empty, which sends the loop below into the
			// private-only branch.
			commCardCombinations  = GetCombinations(commCards, Mathf.Min(3, commCards.Count));
		}

		userCardCombinations = GetCombinations(userCards, Mathf.Min(2, userCards.Count));

        for(int i = 0; i < userCardCombinations.Count; i++)
        {
            if(commCardCombinations.Count > 0)
            {
                for(int j = 0; j < commCardCombinations.Count; j++)
                {
                    HandData hand = new HandData(userCardCombinations[i], commCardCombinations[j]);
					
					DetectCombination(hand, HiLo);
					
					// 1 HI
					// LO -> LO Combination
					if (HiLo == C_HI || (HiLo == C_LO && hand.Rank == CCK_LO_COMBINATION))
					{
						hands.Add(hand);
					}
                }
            }
            else // commCards.length == 0
            {
                HandData hand = new HandData(userCardCombinations[i]);
				DetectCombination(hand, HiLo);
				
				if (HiLo == C_HI || (HiLo == C_LO && hand.Rank == CCK_LO_COMBINATION))
				{
					hands.Add(hand);
				}
            }
        }
		
		return hands;
    }

    /// <summary>
    /// For each card, takes the (num-1)-card subsets of the cards after it and appends that card,
    /// so [A,B,C] with num 2 gives [B,A], [C,A], [C,B]; callers keep num between 1 and cards.Count.
    /// </summary>
    private static IList<IList<CardData>> GetCombinations(IList<CardData> cards, int num)
    {
        IList<IList<CardData>> combinations = new List<IList<CardData>>();

        for(int i = 0; i < cards.Count; i++)
        {
            if(num > 1)
            {
                IList<CardData> remain = new List<CardData>();
                for(int j = i + 1; j < cards.Count; j++)
                {
                    remain.Add(cards[j]);
                }

                if(remain.Count >= (num -1))
                {
                    IList<IList<CardData>> subCombinations = GetCombinations(remain, num-1);

                    for(int k = 0; k < subCombinations.Count; k++)
                    {
                        subCombinations[k].Add(cards[i]);
                        combinations.Add(subCombinations[k]);
                    }
                }
            }
            else
            {
                combinations.Add(new List<CardData>{cards[i]});
            }
        }

        return combinations;
    }

    /// <summary>
    /// Sets hand.Rank, reorders hand.Cards in place and returns the sorted Card copies; an unpaired
    /// hand of fewer than five cards keeps rank -1.
    /// </summary>
    private static List<Card> DetectCombination(HandData hand, int HiLo)
    {
        hand.Rank = CCK_EMPTY;
        
        IList<CardData> comb = hand.Cards;
        int cCnt = comb.Count;
        List<Card> cards = new List<Card>();
        // Counts include the card itself, so K,K,7,7,2 gives ValueCnt 2,2,2,2,1.
        for (int i = 0; i < cCnt; i++)
        {
            Card card  = new Card(comb[i]);
            
			for (int j = 0; j < cCnt; j++)
			{
				if (card.Value == comb[j].Value) card.ValueCnt++;
				if (card.Suit == comb[j].Suit) card.SuitCnt++;
			}
			
            cards.Add(card);
        }

		// Sort & Flip
        cards.Sort(CompareCards);
        // The list is now descending by ValueCnt, then value, then suit, so the largest group
        // leads and the index tests below can find the other groups.
        cards.Reverse();

        if (cards[0].ValueCnt == 4) // Four of a kind
        {
			hand.Rank = CCK_4_OF_A_KIND;
        }
		else if (cards[0].ValueCnt == 3) // Three of a kind
        {
			// With five cards and the trips first, a remaining pair sits at indexes 3 and 4.
			hand.Rank = CCK_3_OF_A_KIND;
            // check Full House
            if(cards.Count == 5 && cards[3].ValueCnt == 2) 
            	hand.Rank = CCK_FULL_HOUSE;
        }
        else if (cards[0].ValueCnt == 2) // One pair
        {
			// Two pairs sort to indexes 0-1 and 2-3.
			hand.Rank = CCK_ONE_PAIR;
            if(cards.Count > 2 && cards[2].ValueCnt == 2) 
            	hand.Rank = CCK_TWO_PAIR;// Two pair
        }
        else if (cards[0].ValueCnt == 1 && cards.Count == 5)
        {
			hand.Rank = CCK_HIGH_CARD;	// High card
            
            if(HiLo == C_HI)
            {
                if(cards[0].SuitCnt == 5) 
                	hand.Rank = CCK_FLUSH; // Flush
                
                bool isStraight = false;
                // Ace to five straight, first card is HIGH
                if(cards[0].Value - cards[4].Value == 4)
                {
                    // Five distinct values spanning exactly 4 must be consecutive, e.g. 9,8,7,6,5.
                    isStraight = true;
                }
                else if(cards[0].Value == CV_ACE && cards[1].Value == CV_5 && cards[2].Value == CV_4 && cards[3].Value == CV_3 && cards[4].Value == CV_2)
                {
                    isStraight = true;
                    // The ace moves last so cards[0] is the five; this keeps the hand out of the
                    // royal check and lets descriptions read ace to five.
                    cards.Add(cards[0]);
                    cards.RemoveAt(0);
                }
                
                if(isStraight) // Straight
                {
                    if(hand.Rank == CCK_FLUSH)
                    {
                        hand.Rank = CCK_STRAIGHT_FLUSH; // Straight flush
                        if(cards[0].Value == CV_ACE) 
                        	hand.Rank = CCK_ROYAL_FLUSH; // Royal Flush!
                    }
                    else
                    {
                        hand.Rank = CCK_STRAIGHT; // Straight
                    }
                }
            }
            else if(HiLo == C_LO)
            {
                // All five values are distinct and below nine, e.g. 8,6,4,3,2.
                if(cards[0].Value < CV_9)
                {
                	hand.Rank = CCK_LO_COMBINATION;	// Lo-Combination, ACE fails but win the rest
                }
                else if(cards[0].Value == CV_ACE && cards[1].Value < CV_9)
                {
                	hand.Rank = CCK_LO_COMBINATION;
                    // A,8,5,3,2 becomes 8,5,3,2,A, with the ace counting low.
                    cards.Add(cards[0]);
                    cards.RemoveAt(0);
                }
            }
        }
        // Writes the original CardData objects back into hand.Cards in sorted order, matched by
        // suit and value; CompareCombinations depends on this order.
        List<CardData> unsorted = new List<CardData>(comb);
        for (int i = 0; i < cCnt; i++)
            comb[i] = unsorted.Find(c => c.Suit == cards[i].Suit && c.Value == cards[i].Value);
        return cards;
    }

	// Comparator method
	private static int CompareCards(Card a, Card b)
	{
		// Orders by group size, then value, then suit.
		int ret = CC_EQUAL;
		if (a.ValueCnt > b.ValueCnt)		ret = CC_GREATER;
		else if (a.ValueCnt < b.ValueCnt)	ret = CC_LESS;
		else if (a.ValueCnt == b.ValueCnt)
		{
			if (a.Value > b.Value)	ret = CC_GREATER;
			else if (a.Value < b.Value)	ret = CC_LESS;
			else if (a.Value == b.Value)
			{
				if (a.Suit > b.Suit)	ret = CC_GREATER;
				else if (a.Suit < b.Suit)	ret = CC_LESS;
				else if (a.Suit == b.Suit)	ret = CC_EQUAL; // same players cards
			}
		}
		return ret;
	}
	
	private static int CompareCombinations(HandData a, HandData b)
	{
		// Equal ranks are settled by the first differing card in the reordered Cards, on value
		// then suit, so a pair's value is compared before any kicker.
		int ret = CC_EQUAL;
        if(a.Rank > b.Rank) ret = CC_GREATER;
        else if(a.Rank < b.Rank) ret = CC_LESS;
        else if(a.Rank == b.Rank)
        {
            for(int i = 0; i < a.Cards.Count; i++)
            {
                CardData cardA = a.Cards[i];
                CardData cardB = b.Cards[i];
                
                if(cardA.Value > cardB.Value) 
                {
					ret = CC_GREATER;
					break;
				}
                else if(cardA.Value < cardB.Value) 
                {
					ret = CC_LESS;
					break;
				}
                else if(cardA.Value == cardB.Value)
                {
                    if(cardA.Suit > cardB.Suit)
                    {
                    	ret = CC_GREATER;
						break;
                    }
                    else if(cardA.Suit < cardB.Suit)
                    {
						ret = CC_LESS;
						break;
                    }
                }
            }
		}
            
        return ret;
	}

	/// <summary>
	/// Returns a textual description of a Hand Combination
	/// </summary>
	/// <returns>The description.</returns>
	/// <param name="hand">Hand.</param>
	/// <param name="HiLo">Hi lo.</param>
	public static string CombinationToString(HandData hand, int HiLo)
	{
		string combination = "Unknown";

		// Recomputes Rank and reorders hand.Cards as a side effect; rank -1 leaves the text
		// Unknown, and Royal Flush gets no detail added.
		List<Card> cards = DetectCombination(hand, HiLo);

		if (hand.Rank >= 0 && hand.Rank < 11)
		{
			combination = CombinationsMap[hand.Rank];
			
			switch(hand.Rank)
			{
			    case CCK_HIGH_CARD: combination += ", " + CardValueToString(cards[0].Value) + " high"; break;
			    case CCK_ONE_PAIR: combination += ", " + CardsPluralForm(cards[0]); break;
			    case CCK_TWO_PAIR: combination += ", " + CardsPluralForm(cards[0]) + " and " + CardsPluralForm(cards[2]); break;
			    case CCK_3_OF_A_KIND: combination += ", " + CardsPluralForm(cards[0]); break;
			    // The lowest card is last, so 9,8,7,6,5 reads five to nine and the ace-to-five
			    // straight reads ace to five.
			    case CCK_STRAIGHT: combination += ", " + CardValueToString(cards[cards.Count - 1].Value) + " to " + CardValueToString(cards[0].Value); break;
			    case CCK_FLUSH: combination += ", " + CardValueToString(cards[0].Value) + " high"; break;
			    // K,K,K,7,7 reads kings full of sevens.
			    case CCK_FULL_HOUSE: combination += ", " + CardsPluralForm(cards[0]) + " full of " + CardsPluralForm(cards[3]); break;
			    case CCK_4_OF_A_KIND: combination += ", " + CardsPluralForm(cards[0]); break;
			    case CCK_STRAIGHT_FLUSH: combination += ", " + CardValueToString(cards[0].Value) + " high"; break;

			    // Replaces the name with the five values as numbers, highest first, with an ace
			    // shown as A, e.g. 8,5,3,2,A.
			    case CCK_LO_COMBINATION: combination = cards[0].Value + "," + cards[1].Value + "," + cards[2].Value + "," + cards[3].Value + ","
				    + ((cards[4].Value == CV_ACE) ? "A" : cards[4].Value + ""); break;
			}
		}
        return combination;
	}


    /// <summary>
    /// Only six takes es, as in sixes.
    /// </summary>
    private static string CardsPluralForm(Card data)
    {
        string cardsPluralForm = string.Empty;
        if(data.Value != CV_6)
            cardsPluralForm = CardValueToString(data.Value) + "s";
        else 
            cardsPluralForm = CardValueToString(data.Value) + "es";
        
        return cardsPluralForm;
    }

	/// <summary>
	/// Values outside 2 to 14 give an empty string.
	/// </summary>
	private static string CardValueToString(int Value)
	{
		string text = string.Empty;
		if (Value > 1 && Value < 15)
		{
			text = CardsMap[Value];
		}
		return text;
	}
}

/// <summary>
/// Evaluation copy of a card whose counts DetectCombination fills; a null CardData leaves suit and
/// value at zero.
/// </summary>
class Card
{
	public int Suit = 0;
	public int Value = 0;
	public int SuitCnt = 0;
	public int ValueCnt = 0;
	
	public Card(CardData data)
	{
		if (data != null)
		{
			Suit = data.Suit;
			Value = data.Value;
		}
	}

	public override string ToString()
	{
		return string.Format("<Card> Suit: {0} Value: {1} SuitCnt: {2} ValueCnt: {3}", this.Suit, this.Value, this.SuitCnt, this.ValueCnt);
	}
};
