/*
 * One row of a poker hand table: SetData takes the hand name as key and the reward text as value,
 * plus an icon name, then refreshes the labels; an empty icon name leaves the current sprite in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;

public class PokerHandView : MonoBehaviour 
{
	public UISprite 	handIcon;
	public UILabel 		nameLabel;
	public UILabel 		rewardLabel;
	
	private string 		_handName = string.Empty;
	private string 		_handReward = string.Empty;
	private string		_iconName = string.Empty;
	
	
	public void SetData(KeyValuePair<string, string> data, string iconName)
	{
		_handName = data.Key;
		_handReward = data.Value;
		_iconName = iconName;
		
		UpdateView();
	}
	
	
	void Start () 
	{
		
	}
	
	private void UpdateView()
	{
		if(nameLabel != null)
		{
			nameLabel.text = _handName;
		}
		
		if(rewardLabel != null)
		{
			rewardLabel.text = _handReward;
		}
		
		if(handIcon != null && !string.IsNullOrEmpty(_iconName))
		{
			handIcon.spriteName = _iconName;
		}
	}
}
