/*
 * XP reward: setting Xp writes text such as "+50XP" into the label.
 */
using UnityEngine;

public class RewardXP : PlayerReward 
{
	public UILabel label;

	private int _xp = 0;
	public int Xp
	{
		get {return _xp;}
		set {
			_xp = value;
			if(label != null) {
				label.text = "+" + _xp.ToString() + "XP";
			}
		}
	}
}
