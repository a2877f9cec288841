using System;

/// <summary>
/// Holds one reward entry as a type code, an integer payload and a seat number, plus a delay that
/// can be left unset.
/// </summary>
public class PlayerRewardData : IDestroyable {
	/// <summary>
	/// Type codes kept in _type; the constructors and the Type setter accept any int, not only
	/// these four.
	/// </summary>
	public const int REWARD_UNKNOWN = 0;
	public const int REWARD_TYPE_XP = 1;
	public const int REWARD_TYPE_ACHIEV_UNLOCK = 2;
	public const int REWARD_TYPE_STATS = 3;
	
	private int _type;
	private int _data;
	private int _sitNum = -1;
	private float _delay;
	
	public PlayerRewardData(int type, int data, int sitNum) {
		_type = type;
		_data = data;
		_sitNum = sitNum;
	}
	
	/// <summary>
	/// Chains to the three-argument constructor, then sets the delay; the three-argument form
	/// leaves the delay at 0.
	/// </summary>
	public PlayerRewardData(int type, int data, int sitNum, float delay):this(type, data, sitNum) {
		_delay = delay;
	}
	
	public float Delay {
		get { return _delay; }
		set { _delay = value; }
	}
	
	public int SitNum {
		get { return _sitNum; }
		set { _sitNum = value; }
	}
	
	public int Data {
		get { return _data; }
		set { _data = value; }
	}
	
	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	
	public void Destroy() {
	}
}
