/*
 * Displays one gift's name, formatted price and icon sprite, redrawing whenever Data is set.
 * OnClickBuy hands that gift to onClickBuy subscribers, and only when both exist.
 */
using UnityEngine;

public class GiftTile : MonoBehaviour {
	public delegate void OnClickBuyDelegate(GiftData data);
	public event OnClickBuyDelegate onClickBuy = null;
	
	public UILabel nameLabel;
	public UILabel priceLabel;
	public UISprite icon;
	
	private GiftData _data = null;
	public GiftData Data
	{
		get { return _data; }
		set 
		{
			_data = value;
			UpdateView();
		}
	}

	// Use this for initialization
	void Start ()
	{
		UpdateView();
	}

	private void UpdateView()
	{
		if (_data == null)
			return;

		if (nameLabel != null)
			nameLabel.text = _data.Name;
		
		if (priceLabel != null)
			priceLabel.text = _data.FormattedPrice();
				
		if (icon != null)
		{
			icon.spriteName = _data.SpriteName;
			// The icon is forced to 50 by 50 units whatever the sprite's size.
			icon.gameObject.transform.localScale = new Vector3(50,50,1);
		}
	}

	private void OnClickBuy()
	{
		if (_data != null && onClickBuy != null)
			onClickBuy(_data);
	}
}
