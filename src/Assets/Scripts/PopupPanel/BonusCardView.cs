/*
 * Shows one bonus-card slot. FillSlot with a CardData shows that card's sprite and the drop
 * button, while null or ClearSlot shows the card back and hides the button. The drop click passes
 * the held data to onDropCard, then resets the slot's visuals.
 */
using UnityEngine;

public class BonusCardView : MonoBehaviour
{
	public UIButton dropButton;
	public UISprite cardSprite;
	
	public delegate void OnDropCardDelegate(CardData data); 
	public event OnDropCardDelegate onDropCard;
	
	private CardData _data;

	// Use this for initialization
	private void Awake()
	{
		ClearSlot();
	}

	private void OnDestroy()
	{
		_data = null;
	}
	
	public void FillSlot(CardData data)
	{
		_data = data;
		if(_data == null)
		{
			ClearSlot();
			return;
		}
		
		// Update Drop button
		if(dropButton != null)
		{
			NGUITools.SetActive(dropButton.gameObject, true);
		}
		
		if(cardSprite != null)
		{
			cardSprite.spriteName = _data.GetBonusSpriteName();
		}
	}
	
	public void ClearSlot()
	{
		if(dropButton != null)
		{
			NGUITools.SetActive(dropButton.gameObject, false);
		}
        if (cardSprite != null)
        {
            cardSprite.spriteName = "bonus-cards-back";
        }
	}
	
	private void OnClickDrop()
	{
		// Nothing happens unless a card is held and a listener is attached.
		if(_data != null && onDropCard != null)
		{
			onDropCard(_data);
			ClearSlot();
		}
	}
}
