/*
 * Shows the player's bonus cards in slots beside the hand rewards from GameConfig, and sends drop
 * and cash-out commands to the texasLogin extension. Start subscribes to the server controller's
 * new-card and cash-out events and to each card's drop event, and OnDestroy removes them. Each
 * event redraws the slots from MyProfile, except a card that isn't awarded, which closes the panel
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusCardPanel : BasicPanel
{
	public List<BonusCardView> cards;
	public List<PokerHandView> hands;
	public UIButton cashOutButton;
	
	private const int _HAND_SIZE = 5;
	
	protected override void Start()
	{
		base.Start();
		
		IList<KeyValuePair<string, string>> rewards = GameConfig.bonusHandRewards;
		// Stops at the shorter of the two lists, and a hand with no icon entry gets an empty icon
		// name.
		for(int i = 0; i < hands.Count && i < rewards.Count; i++)
		{
			if(hands[i] != null)
			{
				hands[i].SetData(rewards[i], i < GameConfig.bonusHandIcons.Count ? GameConfig.bonusHandIcons[i] : string.Empty);
			}
		}
		
		foreach(BonusCardView card in cards)
		{
			if(card != null)
			{
				card.onDropCard += new BonusCardView.OnDropCardDelegate(OnDropCard);
			}
		}
		
		SFSController.Instance.onNewBonusCard += OnNewBonusCard;
		SFSController.Instance.onCashOut += OnCashOut;
		GameParams.Instance.RemoveNotificationsByType(2);
		
		UpdateView();
	}
	
	private void OnDestroy()
	{
		SFSController.Instance.onNewBonusCard -= OnNewBonusCard;
		SFSController.Instance.onCashOut -= OnCashOut;
		
		foreach(BonusCardView card in cards)
		{
			if(card != null)
			{
				card.onDropCard -= new BonusCardView.OnDropCardDelegate(OnDropCard);
			}
		}
	}
	
	private void UpdateView()
	{
		UserData profile = UserList.Instance.MyProfile;
		// Without a profile every slot is cleared and the cash-out button is hidden.
		IList<CardData> bonusCards = (profile != null) ? profile.BonusCards : new List<CardData>();
		
		for(int i = 0; i < cards.Count; i++)
		{
			if(cards[i] == null)
			{
				continue;
			}
			
			if(i < bonusCards.Count)
			{
				cards[i].FillSlot(bonusCards[i]);
			}
			else
			{
				cards[i].ClearSlot();
			}
		}
		
		if(cashOutButton != null)
		{
			// Cash-out shows only once five or more cards are held: 4 cards hide it, 5 show it.
			NGUITools.SetActive(cashOutButton.gameObject, bonusCards.Count >= _HAND_SIZE);
		}
	}
	
	private void OnNewBonusCard(CardData card, bool awarded)
	{
		if(!awarded)
		{
			// the scene opens a new panel with this hand
			ShowTransitionOut();
			return;
		}
		
		UpdateView();
	}
	
	private void OnCashOut(double reward)
	{
		UpdateView();
	}
	
	private void OnDropCard(CardData card)
	{
		if(card == null)
		{
			return;
		}
		
		if(cashOutButton != null)
		{
			// The button stays hidden until the next server event redraws the view.
			NGUITools.SetActive(cashOutButton.gameObject, false);
		}
		
		SendCommand(SFSController.CMD_DROP_BONUS_CARD, card.SerializeBonusCard());
	}
	
	private void OnClickCashOut()
	{
		if(cashOutButton != null)
		{
			NGUITools.SetActive(cashOutButton.gameObject, false);
		}
		
		SendCommand(SFSController.CMD_CASH_OUT, null);
	}
	
	private void SendCommand(string cmd, string card)
	{
		// With no live connection the command is dropped and the button stays hidden.
		if(SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			Hashtable parameters = new Hashtable();
			parameters.Add("_cmd", cmd);
			if(card != null)
			{
				parameters.Add("card", card);
			}
			
			SmartFox.Connection.SendXtMessage("texasLogin", cmd, parameters, "xml");
		}
	}
	
	private void OnClickClose()
	{
		ShowTransitionOut();
	}
	
	protected override void OnFinishedTransitionOut(UITweener tween)
	{
		base.OnFinishedTransitionOut(tween);
		NGUITools.Destroy(gameObject);
	}
}
