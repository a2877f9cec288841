/*
 * Displays one purchasable chip package and forwards its buy click. Setting Data refreshes the
 * labels and icon, and OnClickBuy raises onClickBuy with this view so the owner can read Data.
 */
using UnityEngine;

public class ChipsPackageView : MonoBehaviour 
{
	// Outlets
	public UILabel chipsAmountLabel;
	public UILabel moneyAmountLabel;
	public UISprite chipsIcon;
	public UISprite valueBackground;
	public UISprite valueTag;
	
	public delegate void OnClickBuyDelegate(ChipsPackageView package);
	
	public event OnClickBuyDelegate onClickBuy;
	
	private ChipsPackageData _data;
	
	public ChipsPackageData Data	
	{
		get { return _data; }
		set
		{
			_data = value;
			UpdateView();
		}
	}
	
	void Start () 
	{
	}
	
	private void OnDestroy()
	{
		_data = null;
	}
	
	private void UpdateView()
	{
		if(_data == null)
		{
			return;
		}
		
		if(chipsAmountLabel != null && (_data.StoreProduct != null))
		{
			// The chip label is the store title's text before the first '(' with spaces trimmed,
			// so "10 Chips (Store)" shows "10 Chips".
			string[] strs = _data.StoreProduct.title.Split(new char[] { '(' });
			
			if(strs.Length > 0)
			{
				chipsAmountLabel.text = strs[0].Trim();
			}
		}
		
		if(moneyAmountLabel != null)
		{
			// The package's own Price is only a fallback, replaced by the store's price when a
			// store product is attached.
			moneyAmountLabel.text = _data.Price;
			
			if(_data.StoreProduct != null)
			{
				moneyAmountLabel.text = _data.StoreProduct.price;
			}
		}
		
		if(chipsIcon != null)
		{
			chipsIcon.spriteName = _data.IconName();
		}
		
		string pid = _data.Id;
		// Only three package ids get value badges; for any other id the badge objects keep
		// whatever state they already had.
		if(valueBackground != null && valueTag != null && (pid == "1016" || pid == "1017" ||pid == "1018"))
		{
			NGUITools.SetActive(valueBackground.gameObject, true);
			NGUITools.SetActive(valueTag.gameObject, true);
			
			switch(pid)
			{
			
				case "1016": //good
					valueBackground.spriteName = "good-value-bg";
					valueTag.spriteName = "good-value-tag";
					break;
				case "1017": //great
					valueBackground.spriteName = "great-value-bg";
					valueTag.spriteName = "great-value-tag";
					break;
				case "1018": //best
					valueBackground.spriteName = "best-value-bg";
					valueTag.spriteName = "best-value-tag";
					break;
			}
		}
	}
	
	private void OnClickBuy()
	{
		if(onClickBuy != null)
		{
			onClickBuy(this);
		}
	}
}
