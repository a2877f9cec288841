using System.Collections.Generic;
using UnityEngine;

public class PromotionPanel : BasicPanel
{
	public List<IconView> icons;
	public List<UILabel> nameLabels;
	
	private IList<GamePromotionData> _games = new List<GamePromotionData>();
	
	protected override void Start()
	{
		base.Start();
		
		PromotionController.Instance.IsShown = true;
		
		UpdateView();
	}
	
	private void OnDestroy()
	{
		_games = null;
	}
	
	private void UpdateView()
	{
		_games.Clear();
		foreach(GamePromotionData game in PromotionController.Instance.Games)
		{
			if(game != null && game.State != GamePromotionData.STATE_UNAVAILABLE)
			{
				_games.Add(game);
			}
		}
		
		for(int i = 0; i < icons.Count; i++)
		{
			bool isUsed = i < _games.Count;
			
			if(icons[i] != null)
			{
				NGUITools.SetActive(icons[i].gameObject, isUsed);
				if(isUsed)
				{
					icons[i].ImageURL = _games[i].IconUrl;
				}
			}
			
			if(i < nameLabels.Count && nameLabels[i] != null)
			{
				NGUITools.SetActive(nameLabels[i].gameObject, isUsed);
				if(isUsed)
				{
					nameLabels[i].text = _games[i].State == GamePromotionData.STATE_COMING_SOON ? _games[i].Name + "\nComing soon" : _games[i].Name;
				}
			}
		}
	}
	
	private void OnClickGame(GameObject button)
	{
		for(int i = 0; i < icons.Count && i < _games.Count; i++)
		{
			if(icons[i] != null && icons[i].gameObject == button)
			{
				#if UNITY_ANDROID
					string url = _games[i].GoogleStoreUrl;
				#else
					string url = _games[i].AppleStoreUrl;
				#endif
				
				if(_games[i].State == GamePromotionData.STATE_AVAILABLE && !string.IsNullOrEmpty(url))
				{
					Application.OpenURL(url);
				}
				return;
			}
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
