/*
 * Binds a TableData to a poker table scene and keeps the scene in step with it. Assigning Data
 * detaches the handlers from the previous TableData, sets the turn time, refreshes the seats and
 * subscribes this view to the new data's events. Each handler creates, moves or destroys NGUI
 * objects (bet and pot chip piles, community and player cards, gifts, chat bubbles, dealer button,
 * turn timer) and plays sounds. Bookkeeping is shared across handlers: bet piles keyed by seat,
 * pot piles keyed by pot key, a list of player card views tagged with their seat, gifts keyed by
 * seat, and the last winning hand text. OnSetWinningHand has to run before OnSetWinnerPot for the
 * hand name to appear in the winner message, and OnMakePot hands off to UpdatePots after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Описывает игровой стол.
/// </summary>
public class TableView : MonoBehaviour
{
	#region Delegates

	// Вызывается при клике по сэту
	public delegate void OnClickSitDelegate(SitView sit);
	/// <summary>
	/// Raised by OnClickSit with the clicked SitView; only sits below RoomData.MaxPlayers get a
	/// click handler in AddSubsriptions, so only those can raise it.
	/// </summary>
	public event OnClickSitDelegate onClickSit;
	#endregion

	#region Constants

	/// <summary>
	/// Shared z value for gift sprites and for player cards whose data IsValid().
	/// </summary>
	private const float GIFT_Z_ORDER = -1f;
	
	#endregion

	#region Serialized Fields

	/// <summary>
	/// The list index is the seat number used by every handler; entries may be null, and entries at
	/// or above RoomData.MaxPlayers are hidden by UpdateView.
	/// </summary>
	public List<SitView> sits;					// Array with sits elements for this table
	public GameObject dealerButton;				// Dealer button element
	public GameObject dealer;					// Dealer element
	/// <summary>
	/// Template cloned with NGUITools.AddChild for each bet pile and each pot pile.
	/// </summary>
	public ChipsPileView chipsPile;			// Fake chips for pot, displaying when players bet
	/// <summary>
	/// Index i shows key i of TableData.CommunityCards; Start stores each card's scene position as
	/// its DefaultPosition and then hides the card.
	/// </summary>
	public List<CommunityCardView> communityCards;		// Card views for community cards
	/// <summary>
	/// Template for dealt cards, cloned under turnTimerPanel for cards whose data IsValid() and
	/// under the table otherwise.
	/// </summary>
	public PlayerCardView playerCard;			// Card view for player cards
	
	public UISprite giftView;					// Gift element
	public GameObject chatPanel;				// Chat panel
	public ChatBubble chatBubble;				// Chat bubble
	public GameObject rewardsPanel;			// Rewards panel
	public GameObject turnTimerPanel;	// Turn timer panel
	public TurnTimerView turnTimer;	// Turn timer
	
	public UITexture tableTex;					// Table texture
	
	/// <summary>
	/// Indexed by pot key minus GameConfig.POT_START_ID; entry 0 is also the point bet piles fly to
	/// in OnMakePot.
	/// </summary>
	public List<Vector3> potPositions;

	public AudioClip buyInSound;
	public AudioClip beepOnTurnSound;
	public AudioClip allInSound;
	public AudioClip callSound;
	public AudioClip checkSound;
	public AudioClip raiseSound;
	public AudioClip foldSound;
	public AudioClip winnerSound;
	public AudioClip achievUnlockSound;
    public AudioClip errorSound;
	#endregion

	#region Private Fields

	// Defaults values
	private Vector3 _dealerDefaultPos = new Vector3(0, 128, -2);

	// Data for this room 
	private TableData _data;
	/// <summary>
	/// One pile per seat for the current betting round; the stored pile is the first one created,
	/// and its Data.Amount is kept at the seat's running total.
	/// </summary>
	private IDictionary<int, ChipsPileView> _betPiles = new Dictionary<int, ChipsPileView>();
	/// <summary>
	/// Keyed by pot key from _data.Pots; a key already present is skipped by UpdatePots, so each
	/// pot gets one pile until OnClearTable.
	/// </summary>
	private IDictionary<int, ChipsPileView> _potPiles = new Dictionary<int, ChipsPileView>();

	/// <summary>
	/// Every card view created by OnSetPlayerCards, tagged with SitNum so one seat's cards can be
	/// removed alone.
	/// </summary>
	private IList<PlayerCardView> _playerCards = new List<PlayerCardView>();

	// Gifts for players
	private IDictionary<int, UISprite> _gifts = new Dictionary<int, UISprite>();
	
	/// <summary>
	/// Written by OnSetWinningHand and appended to the winner message in OnSetWinnerPot;
	/// OnClearTable resets it.
	/// </summary>
	private string _lastWinningHand = string.Empty;
	#endregion

	#region Public methods

	// Data for this room 
	public TableData Data
	{
		get
		{
			return _data;
		}

		set
		{
			if (_data != null)
			{
				// Detaches handlers from the old data first; without this, the old TableData would
				// keep calling into this view, and reassigning would stack duplicate handlers.
				RemoveSubsriptions();
			}
			_data = value;

			if (_data != null && turnTimer != null)
			{
				// Fast rooms use the fast turn time; any other FastRoom value gets the normal one.
				turnTimer.TimeForTurn = _data.RoomData.FastRoom == GameConfig.ROOM_SPEED_FAST ? GameConfig.TURN_TIME_FAST : GameConfig.TURN_TIME_NORMAL;
			}
			
			// With a null value both calls return at once, so the scene keeps whatever it showed
			// last.
			UpdateView();
			AddSubsriptions();
		}
	}

	#endregion

	#region Unity

	// Use this for initialization
	void Start()
    {
		// Setup table
		if (tableTex != null)
		{
			// The texture path gets the resolution suffix; if nothing loads, the table keeps its
			// current material.
			string suff = GameParams.Instance.resolutionSuffix;
			Texture2D tableMask = (Texture2D)Resources.Load("Textures/table-play" + suff, typeof(Texture2D));
			if (tableMask != null)
			{
				tableTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				tableTex.material.mainTexture = tableMask;
			}
		}

		if (dealerButton != null)
		{
			dealerButton.transform.localPosition = _dealerDefaultPos;
		}
		
		for (int i = 0; i < communityCards.Count; i++)
		{
			if (communityCards[i] != null)
			{
				// Captures the designed layout position before hiding, because
				// OnDealCommunityCards moves cards off it and tweens them back to DefaultPosition.
				Vector3 pos = communityCards[i].gameObject.transform.localPosition;
				
				communityCards[i].DefaultPosition = pos;
                
                NGUITools.SetActive(communityCards[i].gameObject, false);
			}
		}
		
		// Returns at once if Data has not been assigned yet; if it was assigned before Start, this
		// refreshes the seats again.
		UpdateView();
    }
	
	void OnDestroy()
	{
		// Cancels the delayed UpdatePots, which would otherwise run after _betPiles is set to null
		// below.
		this.CancelInvoke("UpdatePots");
		// Destroys created piles and cards while the collections still exist.
		OnClearTable();

		_betPiles = null;
		_potPiles = null;
		
		_playerCards = null;
		_gifts = null;

		// Runs while _data is still set, since RemoveSubsriptions returns early on null.
		RemoveSubsriptions();

		foreach (var s in sits)
		{
			s.Data = null;
		}
		_data = null;
	}

	#endregion

	#region Private Methods

	// Subscribe to table data events
	private void AddSubsriptions()
	{
		if (_data == null)
		{
			return;
		}
        _data.onUpdate += UpdateView;
		_data.onPlayerStatusUpdate += OnPlayerStatusUpdate;
		_data.onUpdateSit += OnUpdateSit;
		_data.onClearTable += OnClearTable;
		_data.onSetDealer += OnSetDealer;
		_data.onSetPlayerBet += OnSetPlayerBet;
		_data.onMakePot += OnMakePot;
		_data.onDealCommunityCards += OnDealCommunityCards;
        _data.onSetPlayerCards += OnSetPlayerCards;
		
		_data.onSetWinnerPot += OnSetWinnerPot;
		_data.onSetWinningHand += OnSetWinningHand;
		_data.onShowPlayerReward += OnShowPlayerReward;
		_data.onPlayerGotGift += OnPlayerGotGift;
		_data.onChatMessage += OnChatMessage;

		_data.onSetActivePlayer += OnSetActivePlayer;
		_data.onPlayerAction += OnPlayerAction;

		if (turnTimer != null)
		{
			turnTimer.onComplete += OnCompleteTurnTimer;
		}
		
		// Seats at or above MaxPlayers get no click handler; RemoveSubsriptions detaches from
		// every non-null sit, and removing a handler that was never added does nothing.
		for (int s = 0; s < sits.Count; s++)
		{
			if (sits[s] != null && s < _data.RoomData.MaxPlayers)
			{
				sits[s].onClick += OnClickSit;
			}
		}
 	}
	
	// Unsubscribe from table data events
	private void RemoveSubsriptions()
	{
		if (_data == null)
		{
			return;
		}
		_data.onUpdate -= UpdateView;
		_data.onPlayerStatusUpdate -= OnPlayerStatusUpdate;
		_data.onUpdateSit -= OnUpdateSit;
		_data.onClearTable -= OnClearTable;
		_data.onSetDealer -= OnSetDealer;
		_data.onSetPlayerBet -= OnSetPlayerBet;
		_data.onMakePot -= OnMakePot;
		_data.onDealCommunityCards -= OnDealCommunityCards;
		_data.onSetPlayerCards -= OnSetPlayerCards;
		
		_data.onSetWinnerPot -= OnSetWinnerPot;
		_data.onSetWinningHand -= OnSetWinningHand;
		_data.onShowPlayerReward -= OnShowPlayerReward;
		_data.onPlayerGotGift -= OnPlayerGotGift;
		_data.onChatMessage -= OnChatMessage;

		_data.onSetActivePlayer -= OnSetActivePlayer;
		_data.onPlayerAction -= OnPlayerAction;
		
		if (turnTimer != null)
		{
			turnTimer.onComplete -= OnCompleteTurnTimer;
		}

		for (int s = 0; s < sits.Count; s++)
		{
			if (sits[s] != null)
			{
				sits[s].onClick -= OnClickSit;
			}
		}
	}

	private void UpdateView()
	{
		if (_data == null)
		{
			return;
		}

		// For each seat: beyond MaxPlayers it is hidden; occupied, it is bound to its player;
		// empty, its data is cleared and any gift on it is destroyed.
		for (int i = 0; i < sits.Count; i++)
		{
			if (sits[i] == null)
			{
				continue;
			}
			
			if (i >= _data.RoomData.MaxPlayers)
			{
				NGUITools.SetActive(sits[i].gameObject, false);
			}
			else if (_data != null && _data.Players.ContainsKey(i))
			{
				sits[i].Data = _data.Players[i];
			}
			else
			{
				sits[i].Data = null;
				RemoveGiftForSit(i);
			}
		}
		
		// Visibility is then recomputed from the local player's seating.
		OnPlayerStatusUpdate(_data.MyPlayer());
	}

	private void OnPlayerStatusUpdate(PlayerData player)
	{
		// Show only free sits and sant for players with status SAT
		for (int i = 0; i < _data.RoomData.MaxPlayers; i++)
		{
			// While the local player is unseated (null), every seat is shown so free ones can be
			// clicked; once seated, only occupied seats stay visible. Example: MaxPlayers 6,
			// players at seats 2 and 4, local player at 2: only sits 2 and 4 are active.
			NGUITools.SetActive(sits[i].gameObject, player == null || sits[i].Data != null);
		}
	}

	private void RemoveGiftForSit(int sitNum)
	{
		if (_gifts.ContainsKey(sitNum))
		{
			// Destroy element in scene
			NGUITools.Destroy(_gifts[sitNum].gameObject);	
			_gifts.Remove(sitNum);
		}
	}
	
	private void RemoveCardsForSit(int sitNum)
	{
		for (int i = 0; i < _playerCards.Count; i++)
		{
			if (_playerCards[i].SitNum == sitNum)
			{
				// Destroy element in scene
				_playerCards[i].OnDestroyAfterFold(null);
			    // Stepping i back after RemoveAt makes the loop check the element that shifted
			    // into slot i.
			    _playerCards.RemoveAt(i);
			    i--;
			}
		}
	}
	
	private void OnUpdateSit(int sitNum)
	{
		if (sitNum >= 0 && sitNum < sits.Count && sits[sitNum] != null)
		{
			// Read before the branch; used only when the seat has been emptied.
			PlayerData player = _data.MyPlayer();
			if (_data != null && _data.Players.ContainsKey(sitNum))
			{
				// A player arriving: the seat is shown, bound, and the buy-in sound plays.
				NGUITools.SetActive(sits[sitNum].gameObject, true);
				sits[sitNum].Data = _data.Players[sitNum];
				
				if (this.audio != null && buyInSound != null)
				{
					this.audio.PlayOneShot(buyInSound);
				}
			}
			else
			{
				// Remove all for this player
				RemoveCardsForSit(sitNum);
                RemoveGiftForSit(sitNum);
                // Update info about player
                sits[sitNum].Data = null;

				// A seat that has just been emptied is hidden only while the local player is
				// seated; otherwise it stays visible as a free seat, the same rule
				// OnPlayerStatusUpdate uses.
				if (player != null)
				{
					NGUITools.SetActive(sits[sitNum].gameObject, false);
				}
			}
		}
	}
	
	private void OnClearTable()
	{
		// Bet piles, pot piles and player cards are destroyed, but community cards are only hidden
		// because they are reused on the next deal.
		ClearBets();
		
		foreach (var items in _potPiles)
		{
			if (items.Value != null)
			{
				NGUITools.Destroy(items.Value.gameObject);
			}
		}
		_potPiles.Clear();
		
		for (int i = 0; i < communityCards.Count; i++)
		{
			if (communityCards[i] != null)
			{
				NGUITools.SetActive(communityCards[i].gameObject, false);
			}
		}
		
		foreach (var card in _playerCards)
		{
			if (card != null)
			{
                // Destroy element in scene
                NGUITools.Destroy(card.gameObject);
			}
		}
        _playerCards.Clear();
		
		_lastWinningHand = string.Empty;
	}

	private void ClearBets()
	{
		foreach (var items in _betPiles)
		{
			if (items.Value != null)
			{
				NGUITools.Destroy(items.Value.gameObject);
			}
		}
		_betPiles.Clear();	
	}
	
	private void OnSetDealer(int sit)
	{
		if (dealerButton == null)
		{
			return;
		}
		
		TweenPosition tp = dealerButton.GetComponent<TweenPosition>();
		if (tp != null)
		{
			// -1 sends the button back to its default spot; any other out-of-range or null seat
			// leaves the tween untouched.
			if (sit == -1)
			{
				tp.to = _dealerDefaultPos;
			}
			else if (sit >= 0 && sit < sits.Count && sits[sit] != null)
			{
				tp.to = sits[sit].dealerPosition;
			}
			else
			{
				return;
			}
			
			// Reset followed by enable restarts the tween toward the new target.
			tp.Reset();
			tp.enabled = true;
		}
	}
	
	private void OnSetPlayerBet(int sitNum, double betAmount)
    {
		if (sitNum < 0 || sitNum >= sits.Count || sits[sitNum] == null)
		{
			return;
		}
		
		// betAmount is the seat's total. The first bet creates the pile stored for the seat; each
		// later bet spawns a pile for the difference only. Example: bet 20 gives a stored pile of
		// 20; raising to 60 spawns a pile of 40 and sets the stored Amount to 60. The extra pile
		// is not kept in _betPiles.
		bool isUpdate = _betPiles.ContainsKey(sitNum);

		if (chipsPile != null)
		{
			// Create new element in scene
			GameObject newElem = NGUITools.AddChild(gameObject, chipsPile.gameObject);
			if (newElem != null)
			{
				NGUITools.SetActive(newElem, true);
				// The pile starts on the seat and moves to the seat's chipsPosition over 0.2
				// seconds.
				Vector3 pos = sits[sitNum].gameObject.transform.localPosition;
				newElem.transform.localPosition = pos;

				ChipsPileView chips = newElem.GetComponent<ChipsPileView>();
				if (chips != null)
				{
					chips.Data = new ChipsPileData(sitNum, isUpdate ? betAmount - _betPiles[sitNum].Data.Amount : betAmount);
					chips.MoveTo(sits[sitNum].chipsPosition, isUpdate, 0.2f);
					if (isUpdate)
					{
						_betPiles[sitNum].Data.Amount = betAmount;
					}
					else
					{
					    _betPiles.Add(sitNum, chips);
					}
				}
			}
		}
    }
	
	private void OnPlayerAction(int sitNum, string action)
    {
		if (sitNum < 0 || sitNum >= sits.Count || sits[sitNum] == null)
		{
			return;
		}
		
		if (this.audio != null)
		{
			// BLIND shares the call sound; action strings not listed play nothing.
			switch (action)
			{
				case "BLIND":
				case "CALL":
					if (callSound != null)
					{
						this.audio.PlayOneShot(callSound);
					}
					break;
				
				case "CHECK":
					if (checkSound != null)
					{
						this.audio.PlayOneShot(checkSound);
					}
					break;
				
				case "RAISE":
					if (raiseSound != null)
					{
						this.audio.PlayOneShot(raiseSound);
					}
					break;
				
				case "ALL-IN":
					if (allInSound != null)
					{
						this.audio.PlayOneShot(allInSound);
					}
					break;
				
				case "FOLD":
					if (foldSound != null)
					{
						this.audio.PlayOneShot(foldSound);
					}
					break;
			}
		}
    }

	private void OnMakePot()
	{
		Vector3 pot = new Vector3(0, 0, 0);
		// Falls back to the origin when no pot positions are set.
		if (potPositions.Count > 0)
		{
			pot = potPositions[0];
		}
		foreach (var items in _betPiles)
		{
			if (items.Value != null)
			{
				items.Value.MoveTo(pot, true, 0.8f);
			}
		}

		// Called by name after 0.7 seconds, just before the 0.8-second move ends; OnDestroy
		// cancels it.
		this.Invoke("UpdatePots", 0.7f);
	}

	private void UpdatePots()
	{
		if (_data == null)
		{
			return;
		}
		// Only forgets the bet piles; their scene objects are not destroyed here.
		this._betPiles.Clear();
		
		// Create chips pile for each pot, excluding updates
		foreach (var items in _data.Pots)
		{
			if (!_potPiles.ContainsKey(items.Key) && chipsPile != null)
			{
                // Create new element in scene
                GameObject newElem = NGUITools.AddChild(gameObject, chipsPile.gameObject);
                if (newElem != null)
                {
                    NGUITools.SetActive(newElem, true);
					// Example: key POT_START_ID maps to potPositions[0] and POT_START_ID + 1 to
					// potPositions[1]; a key out of range keeps the position the pile was created
					// at.
					int potPositionNum = items.Key - GameConfig.POT_START_ID;
					if (potPositionNum >= 0 && potPositionNum < potPositions.Count)
					{
						newElem.transform.localPosition = potPositions[potPositionNum];
					}
                    ChipsPileView chips = newElem.GetComponent<ChipsPileView>();
                    if (chips != null)
                    {
                        chips.Data = items.Value;
						_potPiles.Add(items.Key, chips);
                    }
                }
            }
		}
	}

	private void OnDealCommunityCards(bool animated)
	{
		if (_data == null)
		{
			return;
		}

        // This local shadows the field of the same name, so the view list is reached through
        // this.communityCards.
        IDictionary<int, CardData> communityCards = _data.CommunityCards;
		
		CommunityCardView card = null;
		
		// /2 - half screen width, *pixelSize - get in-game width, card height, + 10 - just from top screen side
		float topCardsCoord = (Screen.height + (this.communityCards.Count > 0 && this.communityCards[0] != null ? this.communityCards[0].gameObject.transform.localScale.y : 200)) * 0.5f * GameParams.Instance.pixelSize + 10;

		int activeCnt = 0;
		for (int i = 0; i < this.communityCards.Count; i++)
		{
			card = this.communityCards[i];
			if (card == null)
			{
				continue;
			}
			
			// Cards already visible are skipped, so a later deal animates only the newly revealed
			// cards.
			if (NGUITools.GetActive(card.gameObject))
			{
				continue;
			}
			
			if (communityCards.ContainsKey(i))
			{
				TweenPosition tp = card.gameObject.GetComponent<TweenPosition>();
				if (tp != null && animated)
				{
					// The tween is stopped and the card is put at its start point so it does not
					// show at the old spot during its delay.
					tp.enabled = false;
					
					// set element coordinates for animation beginning
					tp.from.x = 0;
					tp.from.y = topCardsCoord;
					tp.to = card.DefaultPosition;
					
					Vector3 pos = card.gameObject.transform.localPosition;
					pos.x = 0;
					pos.y = topCardsCoord;
					card.gameObject.transform.localPosition = pos;
					
					// Enable tween position after 1, 2, 3 delay, its equal miliseconds
                    card.CancelInvoke("SetTweenPositionEnabled");
                    // Stagger counts only cards animated in this call. Example: the flop's three
                    // cards start at 0, 0.35 and 0.7 seconds; a single later card starts at 0.
                    card.Invoke("SetTweenPositionEnabled", activeCnt * 0.35f);
					
					activeCnt++;
				}
				else
				{
					// Without a tween, or when not animated, the card is placed directly at its
					// DefaultPosition.
					card.gameObject.transform.localPosition = card.DefaultPosition;
				}

                NGUITools.SetActive(card.gameObject, true);
				card.Data = communityCards[i];
			}
		}
	}

	private void OnSetPlayerCards(int sitNum, float delay, int activePlayersCnt)
	{
		// The seat must exist and hold a player, since its Data.Cards is read below.
		if (sitNum < 0 || sitNum >= sits.Count || sits[sitNum] == null || sits[sitNum].Data == null)
		{
			return;
		}
		
		if (playerCard == null  || turnTimerPanel == null)
		{
			return;
		}

		SitView sit = sits[sitNum];
		IList<CardData> playerCards = sit.Data.Cards;
		
		// /2 - half screen width, *pixelSize - get in-game width, card height, + 10 - just from top screen side
		float topCardsCoord = (Screen.height + playerCard.gameObject.transform.localScale.y) * 0.5f * GameParams.Instance.pixelSize + 10;

		// Get cards count
		int cardsCnt = playerCards.Count;
		// A seat with cards gets its card views rebuilt; a seat with no cards takes the else
		// branch, which takes cards away.
		if (cardsCnt > 0 && sit != null)
		{
            // Old views for the seat are removed first so repeated calls do not pile up
            // duplicates.
            RemoveCardsForSit(sitNum);

			for (int i = 0; i < cardsCnt; i++)
			{
				// Create new element in scene
				GameObject newElem = playerCards[i].IsValid() ? NGUITools.AddChild(turnTimerPanel, playerCard.gameObject) : NGUITools.AddChild(gameObject, playerCard.gameObject);

				if (newElem != null)
				{
					NGUITools.SetActive(newElem, true);
					
                    PlayerCardView card = newElem.GetComponent<PlayerCardView>();
                    if (card != null)
                    {
                        card.Data = playerCards[i];
						card.SitNum = sitNum;
                        _playerCards.Add(card);
                    }

					// Cards beyond the seat's cardsPosition count are created but never
					// positioned.
					if (i < sit.cardsPosition.Count)
					{
						Vector3 to = sit.gameObject.transform.localPosition;
						to.x += sit.cardsPosition[i].x;
						to.y += sit.cardsPosition[i].y;
						
						// Turn card is closed, especicaly for active user
						if (playerCards[i].IsValid())
						{
							to.z = GIFT_Z_ORDER;
						}

						TweenPosition tp = newElem.GetComponent<TweenPosition>();
						// Animates only when a tween and a dealer exist and delay is nonzero;
						// otherwise the card is placed at its target at once.
						if (tp != null && dealer != null && delay != 0)
						{
							Vector3 from = dealer.transform.localPosition;
							
							// Remove dealer move due to turn timer
							from.y = topCardsCoord;
							from.z = to.z;

							tp.from = from;
							tp.to = to;
							
							// Open card after move if it is our card
							if (playerCards[i].IsValid())
							{
								if (card != null)
								{
									card.IsOpen = false;
								}
								// A valid card is dealt closed and opened when its move finishes.
								tp.onFinished += card.OnOpenAfterDeal;
							}
							else
							{
								UISprite sprite = newElem.GetComponent<UISprite>();
								if (sprite != null)
								{
									// Cards that are not valid get their depth raised by the z of
									// their slot offset.
									sprite.depth = sprite.depth + (int)sit.cardsPosition[i].z;
								}
							}

                            // Enable tween position after sum of periods, its equal miliseconds
							tp.delay = delay + i * activePlayersCnt * 0.15f;
							tp.duration = 0.2f;

							tp.Reset();
							tp.enabled = true;
						}
						else
						{
							newElem.transform.localPosition = to;
						}
					}
				}
			}
		}
		else
		{
            PlayerData me = _data.MyPlayer();
            // Cards are taken away unless the seat is the local player's; the local player's cards
            // are kept and only lose their winning highlight.
            bool destroy = me != null && me.Sit == sitNum ? false : true;

            for (int i = 0; i < _playerCards.Count; i++)
            {
                if (_playerCards[i].SitNum == sitNum)
                {
                    if (destroy)
                    {
                        // Special logic only in online
                        if (dealer != null)
                        {
                            // Move card to the dealer position
                            TweenPosition tp = _playerCards[i].gameObject.GetComponent<TweenPosition>();
                            if (tp != null)
                            {
                                Vector3 to = dealer.transform.localPosition;
                                Vector3 from = _playerCards[i].gameObject.transform.localPosition;

                                // Remove dealer move due to turn timer
                                tp.to.x = to.x;
								tp.to.y = to.y;
                                tp.from = from;
                                // The view destroys itself once it reaches the dealer 0.3 seconds
                                // later.
                                tp.onFinished += _playerCards[i].OnDestroyAfterFold;

                                tp.delay = 0;
                                tp.duration = 0.3f;
                                
                                tp.Reset();
                                tp.enabled = true;
                            }
                        }
                        else
						{
							// Card destroy, other players, without animation
							_playerCards[i].OnDestroyAfterFold(null);
						}
						// Dropped from the list at once even while still moving, and i is stepped
						// back so the next element is not skipped.
						_playerCards.RemoveAt(i);
						i--;
                    }
                    else
                    {
						// Remove highighted state for card
						_playerCards[i].Data.IsWinning = false;
                    }
                }
            }
		}
	}
	
	private void OnSetWinnerPot(int sitNum, int potNum, bool isDefault)
	{
		// A winner is shown only for a pot pile that UpdatePots has already created.
		if (sitNum < 0 || sitNum >= sits.Count || sits[sitNum] == null || !_potPiles.ContainsKey(potNum))
		{
			return;
		}
		
		ClearBets();

		SitView sit = sits[sitNum];
		ChipsPileView pot = _potPiles[potNum];
        if (sit != null && pot != null)
        {
			// The pot pile moves onto the winner's seat over 1.2 seconds.
			pot.MoveTo(sit.gameObject.transform.localPosition, true, 1.2f);
			if (this.audio != null && winnerSound != null)
			{
				this.audio.PlayOneShot(winnerSound);
			}
			
			if (dealer != null && chatBubble != null && chatPanel != null)
			{
				GameObject newElem = NGUITools.AddChild(chatPanel, chatBubble.gameObject);
				if (newElem != null)
				{
				    ChatBubble chat = newElem.GetComponent<ChatBubble>();
				    if (chat != null)
				    {
				        chat.maxLineWidth = 200;
				        chat.Duration = 4;
				        // The main pot is the one whose Index equals POT_START_ID. The hand text
				        // appears only if OnSetWinningHand stored one beforehand, and it is left
				        // out for a win by default.
				        chat.Message = sit.Data.Name + " won the " + (pot.Data.Index == GameConfig.POT_START_ID ? "main" : "side") + " pot" + (isDefault ? " by default" : (string.IsNullOrEmpty(_lastWinningHand) ? string.Empty : " with [17C406]" + _lastWinningHand)) + ".";
				    }
                    // The announcement bubble is placed at the dealer's position.
                    Vector3 pos = dealer.gameObject.transform.localPosition;
                    newElem.transform.localPosition = pos;
				}
			}
		}
	}
	
	private void OnSetWinningHand(HandData winningHand)
	{
		if (winningHand == null)
		{
			return;
		}
		
		IList<CardData> cards = winningHand.Cards;
		foreach (var playerCard in _playerCards)
		{
			// Each player card and each community card is flagged according to whether the winning
			// hand contains it.
			playerCard.Data.IsWinning = cards.Contains(playerCard.Data);
		}
		
		foreach (var communityCard in communityCards)
		{
			if (communityCard != null && communityCard.Data != null)
			{
				communityCard.Data.IsWinning = cards.Contains(communityCard.Data);
			}
		}

		// Only a five-card hand produces a name; otherwise the winner message ends without one.
		_lastWinningHand = cards.Count == 5 ? HandRanking.CombinationToString(winningHand, 1) : string.Empty;
	}
	
	private void OnShowPlayerReward(PlayerRewardData data)
	{
		if (data == null)
		{
			return;
		}
		
		if (data.SitNum >= 0 && data.SitNum < sits.Count && sits[data.SitNum] != null)
		{
			// Forwarded to the seat; only achievement unlocks also play a sound.
			sits[data.SitNum].OnShowPlayerReward(data);

			if (data.Type == PlayerRewardData.REWARD_TYPE_ACHIEV_UNLOCK && this.audio != null && achievUnlockSound != null)
			{
				this.audio.PlayOneShot(achievUnlockSound);
			}
		}
	}
	
	// Animate gift receive
	private void OnPlayerGotGift(FreeGiftData data)
	{
		if (data == null)
		{
			return;
		}
		
		// One gift per seat: the previous one is destroyed first, which also keeps the Add below
		// from meeting a duplicate key.
		RemoveGiftForSit(data.ToSitNum);
		
		SitView from = sits[data.FromSitNum];
		SitView to = sits[data.ToSitNum];
		
		if (giftView == null || rewardsPanel == null)
		{
			return;
		}
		
		// Create new element in scene
		GameObject newElem = NGUITools.AddChild(rewardsPanel, giftView.gameObject);
        if (newElem != null)
        {
            newElem.transform.localScale = new Vector3(50, 50, 1);
            NGUITools.SetActive(newElem, true);

            UISprite sprite = newElem.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = data.Gift.SpriteName;
                _gifts.Add(data.ToSitNum, sprite);
            }

            TweenPosition tp = newElem.GetComponent<TweenPosition>();
            if (tp != null)
            {
                if (from != null)
                {
                    Vector3 start = from.gameObject.transform.localPosition;
                    // Both ends are shifted by (-50, -30) from their seats' positions and given
                    // the gift z.
                    start.x-=50;
                    start.y-=30;
                    start.z = GIFT_Z_ORDER;
                    tp.from = start;

                    newElem.transform.localPosition = start;
                }

                if (to != null)
                {
                    Vector3 end = to.gameObject.transform.localPosition;
                    end.x-=50;
                    end.y-=30;
                    end.z = GIFT_Z_ORDER;
                    tp.to = end;
                }

				tp.enabled = true;
            }
		}
	}
	
	private void OnChatMessage(string message, int sitNum)
	{
		if (sitNum < 0 || sitNum >= sits.Count || sits[sitNum] == null)
		{
			return;
		}
		
		if (chatBubble != null && chatPanel != null)
		{
			// Delete prev message of this user if exists
			ChatBubble[] chats = chatPanel.GetComponentsInChildren<ChatBubble>();
			for (int i = 0; i < chats.Length; i++)
			{
				if (chats[i] != null && chats[i].SitNum == sitNum)
				{
					Destroy(chats[i].gameObject);
					break;
				}
			}

            GameObject newElem = NGUITools.AddChild(chatPanel, chatBubble.gameObject);
            if (newElem != null)
            {
                ChatBubble chat = newElem.GetComponent<ChatBubble>();
                if (chat != null)
                {
						chat.Message = message;
						chat.SitNum = sitNum;
                }

				// Place bubble above the sit, but keep it under the top screen side
				Vector3 pos = sits[sitNum].gameObject.transform.localPosition;
				// Example: top limit 320, bubble height 60 (half 30), seat y 200: 200 + 100 + 30
				// reaches 320, so y becomes 320 - 30 - 2 = 288; otherwise the bubble sits 100
				// above the seat.
				Vector3 bubbleSize = NGUIMath.CalculateRelativeWidgetBounds(newElem.transform).size;
				float halfBubbleHeight = bubbleSize.y * 0.5f;
				float bubbleTopLimit = Mathf.Round(Screen.height * GameParams.Instance.pixelSize * 0.5f);
				if (pos.y + 100f + halfBubbleHeight >= bubbleTopLimit)
				{
					pos.y = bubbleTopLimit - halfBubbleHeight - 2f;
				}
				else
				{
					pos.y += 100f;
				}
                newElem.transform.localPosition = pos;
            }
		}
	}

	private void OnSetActivePlayer(int sitNum)
	{
		if (turnTimer == null)
		{
			return;
		}
		
		// Hidden first, so an invalid seat leaves the timer hidden.
		NGUITools.SetActive(turnTimer.gameObject, false);
		if (sitNum < 0 || sitNum >= sits.Count || sits[sitNum] == null)
		{
			return;
		}
		
		NGUITools.SetActive(turnTimer.gameObject, true);
		
		// Move to current active sit
		Vector3 pos = sits[sitNum].gameObject.transform.localPosition;
		turnTimer.gameObject.transform.localPosition = pos;
		
		// Send beep sound on my turn
		PlayerData me = _data.MyPlayer();
		if (me != null && me.Sit == sitNum)
		{
            // Vibrates only when the stored preference reads "1".
            if (GameParams.Instance.GetPreference("vibration").ToString() == "1")
            {
                Handheld.Vibrate();
            }

			if (this.audio != null && beepOnTurnSound != null)
			{
				this.audio.PlayOneShot(beepOnTurnSound);
			}
		}
	}
	
	// Action on turn timer complete
	private void OnCompleteTurnTimer()
	{
		// Hides the timer when it runs out; OnSetActivePlayer shows it again for the next seat.
		if (turnTimer != null)
		{
			NGUITools.SetActive(turnTimer.gameObject, false);
		}
	}
	
	// Click event for sit
	private void OnClickSit(SitView sit)
	{
		if (sit == null)
		{
			return;
		}
		
		// Forwards the click to subscribers of onClickSit; with none attached, the click is
		// dropped.
		if (onClickSit != null)
		{
			onClickSit(sit);
		}
	}
	
	#endregion
}
