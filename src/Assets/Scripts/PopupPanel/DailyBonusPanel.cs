/*
 * Shows the daily bonus breakdown from GameParams.DailyBonus: each bonus part, a total, and a
 * six-step consecutive-days progress bar. While the bonus is not yet available, it also shows a
 * countdown label that Update decrements every frame.
 */
using UnityEngine;

public class DailyBonusPanel : BasicPanel 
{
	public UILabel VIPChipsLabel;
	public UILabel BaseChipsLabel;
	public UILabel ClubChipsLabel;
	public UILabel DaysChipsLabel;
	public UILabel TotalDailyLabel;
	public UILabel TimeLeftLabel;
    public UISprite timerIcon;
	public UISlider daysInProgress;
	
	private float _timer = 0.0f;
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		
		if(daysInProgress != null)
		{
			// Shows the first of six steps until UpdateView sets the real day; it stays at that
			// step if no bonus data exists.
			daysInProgress.sliderValue = (1 / 6f);
		}
		
		UpdateView();
	}
	
	void Update()
	{
		if(_timer <= 0.0f)
		{
			return;
		}
		
		_timer -= Time.deltaTime;
		
		if(_timer > 0.0f && TimeLeftLabel != null)
		{
            
            // Rounded to the nearest minute, so 89 seconds left reads 1 and 91 seconds reads 2.
            int mins = Mathf.RoundToInt((_timer / 60.0f));
			TimeLeftLabel.text = mins.ToString() + " Mins to FREE daily chips!";
			
		}
    
	}
	
	private void UpdateView()
	{
		DailyBonusData bonus = GameParams.Instance.DailyBonus;
		
		if(bonus == null)
		{
			return;
		}
		
		// Update view
		if(TimeLeftLabel != null)
		{
			NGUITools.SetActive(TimeLeftLabel.gameObject, !bonus.IsBonus);
		}
        if (timerIcon != null)
        {
            NGUITools.SetActive(timerIcon.gameObject, !bonus.IsBonus);
        }
		
		// TimeLeft is in minutes and the countdown runs in seconds; zero stops Update from
		// counting.
		_timer = bonus.IsBonus ? 0.0f : bonus.TimeLeft * 60;
		
		if(daysInProgress != null)
		{
			// ConsecDays is clamped to 0..5 and then shifted by one, so the bar fills from 1/6 to
			// full; 7 days shows 6/6.
			int day = Mathf.Clamp(bonus.ConsecDays, 0, 5) + 1;
			daysInProgress.sliderValue = day / 6.0f;
		}
		
		if(VIPChipsLabel != null)
		{
			VIPChipsLabel.text = "$" + Utility.NumberFormatRound(bonus.BonusVIP);
		}
		
		if(BaseChipsLabel != null)
		{
			BaseChipsLabel.text = "$" + Utility.NumberFormatRound(bonus.BonusBase);
		}
		
		if(ClubChipsLabel != null)
		{
			ClubChipsLabel.text = "$" + Utility.NumberFormatRound(bonus.BonusTeam);
		}
		
		if(DaysChipsLabel != null)
		{
			DaysChipsLabel.text = "$" + Utility.NumberFormatRound(bonus.ConsecDaysBonus);
		}
		
		if(TotalDailyLabel != null)
		{
			double total = bonus.IsBonus ? bonus.BonusTotal : (bonus.BonusVIP + bonus.BonusBase + bonus.BonusTeam + bonus.ConsecDaysBonus);
			TotalDailyLabel.text = "$" + Utility.NumberFormat(total);
            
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
