/*
 * Shows one table seat: it binds a player to the player view or shows a play button, displays the
 * player's last action as a sprite that hides itself, and spawns reward panels above the seat.
 * Setting Data subscribes OnLastAction to the player's onLastAction event, and OnLastAction
 * schedules OnHideGameAction, which re-shows sit-out or re-buy while they still apply. Rewards
 * that arrive within 300 ms of the previous one are queued and released by Invoke timers. Clicks
 * on the play button or the player raise onClick with this seat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class SitView : MonoBehaviour
{
	public delegate void OnClickDelegate(SitView sit);
	public event OnClickDelegate onClick;
	
	public PlayerView playerView;
	public UIButton playButton;
	
	public GameObject gameAction;
	public UISprite  actionView;
	
	public RewardXP rewardXP;
	public RewardStats rewardStats;
	public RewardAchiev rewardAchiev;
	public GameObject rewardsLayer;
	
	public int  sitNumber;
	
	public List<Vector3> cardsPosition;
	
	public Vector3 dealerPosition = new Vector3(0f, 0f, 0f);
	
	public Vector3 chipsPosition  = new Vector3(0f, 0f, 0f);
	
	private double _lastRewardMs = 0;
	
	private IList<PlayerRewardData> _rewardsQueue = new List<PlayerRewardData>();

	private PlayerData _data;
    /// <summary>
    /// The setter unsubscribes from the previous player first, so that player's actions stop
    /// reaching this seat. It then resets the action display, which may re-show SIT-OUT or RE-BUY
    /// for the new player. A null value hides the player view and shows the play button.
    /// </summary>
    public PlayerData Data
    {
		get{return _data;}
        set
        {
			if(_data != null)
			{
				_data.onLastAction -= OnLastAction;
			}
			
            _data = value;
			
			OnHideGameAction();
			
			if(this.playerView != null)
			{
        		NGUITools.SetActive(this.playerView.gameObject, _data != null);
				this.playerView.Data = _data;
			}
			
			if(this.playButton != null)
        		NGUITools.SetActive(this.playButton.gameObject, _data == null);
			
			if(_data != null)
			{
				_data.onLastAction += OnLastAction;
			}
        }
    }
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Pending Invoke timers are cancelled so they don't fire on a destroyed seat. The null queue
	/// makes ShowNextReward return early.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke("OnHideGameAction");
		CancelInvoke("ShowNextReward");
		
		this._rewardsQueue = null;
		
		if(_data != null)
		{
			_data.onLastAction -= OnLastAction;
			_data = null;
		}
	}

	void OnPlayClick()
	{
		if(onClick != null)
		{
			onClick(this);
		}
	}
	
	void OnPlayerClick()
	{
		if(onClick != null)
		{
			onClick(this);
		}
	}
	
	
	/// <summary>
	/// An empty action hides the display; otherwise the sprite name is the lowercased action plus
	/// "-action", so "FOLD" becomes "fold-action".
	/// </summary>
	void OnLastAction(string action)
	{
		if(_data == null)
			return;
		
		// Drops any earlier hide timer so that the new action gets its own full 2 seconds.
		CancelInvoke("OnHideGameAction");
		if(action == string.Empty)
		{
			OnHideGameAction();
		}
		else if(gameAction != null && actionView != null)
		{
			NGUITools.SetActive(gameAction, true);
			actionView.spriteName = action.ToLower() + "-action";
			
			// With a TweenAlpha the sprite restarts from alpha 0 and fades in; without one it is
			// shown fully at once.
			TweenAlpha tweenAlpha = actionView.gameObject.GetComponent<TweenAlpha>();
			if(tweenAlpha != null)
			{
				actionView.alpha = 0;
				tweenAlpha.Reset();
				tweenAlpha.enabled = true;	
			}
			else
			{
				actionView.alpha = 1;	
			}
			
			if(playerView != null && playerView.chipsLabel != null)
				NGUITools.SetActive(playerView.chipsLabel.gameObject, false);
			
			// SIT-OUT and RE-BUY stay visible until another action arrives; every other action
			// hides after 2 seconds.
			if(action != "SIT-OUT" && action != "RE-BUY")
				this.Invoke("OnHideGameAction", 2f);
		}
	}
	
	void OnHideGameAction()
	{
        if (_data != null)
        {
            // While the player is still sitting out or re-buying, that state is shown instead of
            // hiding. No hide timer is scheduled for those two actions, so this does not loop.
            if (_data.IsSitOut)
            {
                OnLastAction("SIT-OUT");
                return;
            }
            else if (_data.IsRebuy)
            {
                OnLastAction("RE-BUY");
                return;
            }
        }
		if(gameAction != null)
			NGUITools.SetActive(gameAction, false);
		
		if(playerView != null && playerView.chipsLabel != null)
			NGUITools.SetActive(playerView.chipsLabel.gameObject, true);
	}
	
	public void OnShowPlayerReward(PlayerRewardData data)
	{
		if(data == null)
			return;
		
		double nowMs = Utility.ConvertToUnixMilliseconds(DateTime.Now);
		
		// For example, a reward 100 ms after the last one is queued, and the timer fires after
		// (300 - 100) * 0.001 = 0.2 s.
		if(nowMs - _lastRewardMs > 300)
		{
			ShowReward(data);
		}
		else
		{
			_rewardsQueue.Add(data);
			
			// Only the first queued item starts a timer; later items are shown by the
			// ShowNextReward chain that is already running.
			if(_rewardsQueue.Count == 1) // timer not started yet
			{
				this.Invoke("ShowNextReward", (300f - (float)(nowMs - _lastRewardMs))*0.001f);
			}
		}
		
	}
	
	void ShowNextReward()
	{
		if(_rewardsQueue == null || _rewardsQueue.Count == 0)
			return;
		
		// Shows the oldest reward, then re-arms itself every 0.3 s until the queue is empty.
		ShowReward(_rewardsQueue[0]);
		_rewardsQueue.RemoveAt(0);
		
		if(_rewardsQueue.Count > 0)
			this.Invoke("ShowNextReward", 0.3f);
	}
	
	void ShowReward(PlayerRewardData data)
	{
		if(rewardsLayer == null) return;
	
		GameObject rewardPanel = null;
		
		double nowMs = Utility.ConvertToUnixMilliseconds(DateTime.Now); 
		// The time is stamped even when no panel gets created, as long as the rewards layer
		// exists.
		_lastRewardMs = nowMs;
		switch(data.Type)
		{
		case PlayerRewardData.REWARD_TYPE_XP:
			
			if(rewardXP != null)
			{
				rewardPanel = NGUITools.AddChild(rewardsLayer, rewardXP.gameObject);
				
				if(rewardPanel != null)
				{
					RewardXP r = rewardPanel.GetComponent<RewardXP>();
				 	if(r != null)
					{
						r.Xp = data.Data;
					}
				}
			}
			
			break;
		case PlayerRewardData.REWARD_TYPE_ACHIEV_UNLOCK:
			
			if(rewardAchiev != null)
			{
				rewardPanel = NGUITools.AddChild(rewardsLayer, rewardAchiev.gameObject);
				
				if(rewardPanel != null)
				{
					RewardAchiev r = rewardPanel.GetComponent<RewardAchiev>();
				 	if(r != null)
					{
						r.Idx = data.Data;
					}
				}
			}
			
			break;
		case PlayerRewardData.REWARD_TYPE_STATS:
			
			if(rewardStats != null)
			{
				rewardPanel = NGUITools.AddChild(rewardsLayer, rewardStats.gameObject);
				
				if(rewardPanel != null)
				{
					RewardStats r = rewardPanel.GetComponent<RewardStats>();
				 	if(r != null)
					{
						r.Idx = data.Data;
					}
				}
			}
			
			break;
		}
		
		if(rewardPanel != null)
		{
			Vector3 pos = rewardPanel.transform.localPosition;
			pos.x = gameObject.transform.localPosition.x;
			// The panel starts 40 units above the seat, and its tween moves it another 60 units
			// up. Only x and y of the tween's target are changed.
			pos.y = gameObject.transform.localPosition.y + 40;
			
			rewardPanel.transform.localPosition = pos;
			
			TweenPosition tweenPos = rewardPanel.GetComponent<TweenPosition>();
			
			if(tweenPos != null)
			{
				tweenPos.from = pos;
				tweenPos.to.x = pos.x;
				tweenPos.to.y = pos.y + 60;
				
				if(data.Delay > 0)
				tweenPos.delay = data.Delay;
			}
		}
	}
}
