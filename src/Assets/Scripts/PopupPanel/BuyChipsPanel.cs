/*
 * Builds the chip-store popup. On Start it shows a progress indicator and fills the package views
 * at once if the store is synchronized; otherwise it subscribes to onSyncronized and requests the
 * product list. UpdateView collects priced packages whose Id is in a fixed allow-list, sorts them
 * by chip count, and binds them to the package views in order, subscribing to each view's buy
 * click. A buy click starts a purchase of one unit and closes the panel, which destroys itself
 * when its exit transition finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyChipsPanel : BasicPanel
{
	public List<ChipsPackageView> packages;
	
	public GameObject progressIndicator;
	
	
	protected override void Start()
	{
		base.Start();
		
		if(progressIndicator != null)
		{
			NGUITools.SetActive(progressIndicator, true);
		}
		
		if(StoreController.Instance.IsSyncronized)
		{
			UpdateView();
		}
		else
		{
			StoreController.Instance.onSyncronized += new StoreController.OnSyncronizedDelegate(OnStoreSyncronized);
			StoreController.Instance.RequestProductList();
		}
	}
	
	void Update()
	{
		//in case the user has restricted the ability to make payments through the payment queue
		//show appropriate dialog box


		if(!StoreController.Instance.CanMakePayments())
		{
			SmartFoxClientAPI.SFSEvent.onAdminMessage("You cannot make payments! Please check your account settings and parental control...");
			NGUITools.Destroy(gameObject);
		}
	}
	
	private void OnDestroy()
	{
		StoreController.Instance.onSyncronized -= new StoreController.OnSyncronizedDelegate(OnStoreSyncronized);
		
		for(int i = 0; i < packages.Count; i++)
		{
			packages[i].onClickBuy -= new ChipsPackageView.OnClickBuyDelegate(OnClickBuy);
		}
	}
	
	private void UpdateView()
	{
		if(progressIndicator != null)
		{
			NGUITools.SetActive(progressIndicator, false);
		}
		
		//input - dictionary of object data
		IDictionary<string,ChipsPackageData> packs = GameParams.Instance.ChipsPackageList;
		
		int idx = 0;
		
		List<ChipsPackageData> list = new List<ChipsPackageData>(); 
		List<string> toTake = new List<string>() { "1009", "1010", "1011", "1012", "1013", "1014", "1015" };
		foreach(KeyValuePair<string, ChipsPackageData> pair in packs)
		{
			// idx counts accepted packages, capping the list at the number of package views so the
			// binding loop below never indexes past them.
			if(idx >= packages.Count)
			{
				break;
			}
			
			if(packages[idx] == null)
			{
				
				continue;
			}
			
			if(pair.Value.StoreProduct == null || string.IsNullOrEmpty(pair.Value.StoreProduct.price))
			{
				continue;
			}
			
			if(!toTake.Contains(pair.Value.Id))
			{
				continue;
			}

			list.Add(pair.Value);
			idx++;
		}
		// Ascending by Chips, so the first view gets the smallest package.
		list.Sort(
			(p1, p2) =>
			{
				return p1.Chips.CompareTo(p2.Chips);
			}
		);
		idx = 0;
		for(;idx<list.Count;idx++)
		{
			NGUITools.SetActive(packages[idx].gameObject, true);
			packages[idx].Data = list[idx];
			packages[idx].onClickBuy += new ChipsPackageView.OnClickBuyDelegate(OnClickBuy);
		}
	}
	
	private void OnStoreSyncronized()
	{
		if(StoreController.Instance.IsSyncronized)
		{
			UpdateView();
		}
	}
	
	private void OnClickBuy(ChipsPackageView package)
	{
		if(package != null && package.Data != null)
		{
			StoreController.Instance.PurchaseProduct(package.Data.IdForStore(), 1);
		}
		
		OnClickClose();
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
