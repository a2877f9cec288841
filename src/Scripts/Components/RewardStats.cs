/*
 * Stats reward: setting Idx shows the configured xpStats value and sprite "xp-" plus the index,
 * such as "xp-3". Unknown indexes change nothing.
 */
using UnityEngine;

public class RewardStats : PlayerReward 
{
	public UILabel label;
	public UISprite icon;

	private int _idx = 0;
	public int Idx
	{
		get {return _idx;}
		set {
			_idx = value;
			if(GameConfig.xpStats.ContainsKey(_idx)) 
			{
				if (label != null) {
					label.text = GameConfig.xpStats[_idx].Value;
				}
				if (icon != null) {
					icon.spriteName = "xp-" + _idx.ToString();
				}
			}
		}
	}
}
