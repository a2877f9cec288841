/*
 * Achievement reward: setting Idx shows the configured text and sprite "a-" plus the index, such
 * as "a-5". Unknown indexes change nothing.
 */
using UnityEngine;

public class RewardAchiev : PlayerReward 
{
	public UILabel label;
	public UISprite icon;

	private int _idx = 0;
	public int Idx
	{
		get {return _idx;}
		set {
			_idx = value;
			if(GameConfig.achievements.ContainsKey(_idx)) 
			{
				if (label != null) {
					label.text = GameConfig.achievements[_idx];
				}
				if (icon != null) {
					icon.spriteName = "a-" + _idx.ToString();
				}
			}
		}
	}
}
