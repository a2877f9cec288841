using UnityEngine;
using System.Collections.Generic;

public class LotteryPanel : BasicPanel
{
	public UILabel amountLabel;
	
	public List<LotterySafe> _safes;
	
	public UISprite chips;
	
	public AudioClip tickingBombSound;
	public AudioClip bombExplosionSound;
	
	private LotterySafe _selectedSafe;
	
	private LotteryData _data;
	
	public LotteryData Data
	{
		get{
			return _data;
		}set{
			_data = value;
		}
	}
	
	protected override void Start () {
		base.Start();
		
		string suffix = GameParams.Instance.resolutionSuffix;
		
		for(int i=0;i<_safes.Count;i++)
		{
			if(_safes[i] != null)
			{
				_safes[i].SafeTextureName = "building-" + (i+1) + suffix;
				_safes[i].onClick += OnClickSafe;
			}
		}
	}
	
	private void OnDestroy()
	{
		CancelInvoke("OnFinishExplosion");
		CancelInvoke("MoveChips");
		
		for(int i=0;i<_safes.Count;i++)
		{
			if(_safes[i] != null)
			{
				_safes[i].onClick -= OnClickSafe;
			}
		}
		_selectedSafe = null;
		_data = null;
	}
	
	protected override void OnFinishedTransitionIn(UITweener tween)
	{
		base.OnFinishedTransitionIn(tween);
		#if UNITY_3_5
    		if(audio != null && tickingBombSound != null)
    		{	
        		audio.PlayOneShot(tickingBombSound);
    		}
		#else
			if(GetComponent<AudioSource>() != null && tickingBombSound != null)
			{	
        		GetComponent<AudioSource>().PlayOneShot(tickingBombSound);
    		}
		#endif
	}

	private void OnClickSafe(LotterySafe safe)
	{	
		if(safe == null) return;
		
		for(int i=0;i<_safes.Count;i++)
		{
			if(_safes[i] != null)
			{
				_safes[i].onClick -= OnClickSafe;
				_safes[i].StopTimer();
			}
		}
		
		#if UNITY_3_5
		if(audio != null)
		{
			audio.Stop();
			if(bombExplosionSound != null)
			{
				audio.PlayOneShot(bombExplosionSound);
			}
		}
		#else
		if(GetComponent<AudioSource>() != null )
		{
			GetComponent<AudioSource>().Stop();
			if(bombExplosionSound != null)
			{
				GetComponent<AudioSource>().PlayOneShot(bombExplosionSound);
			}
		}
		#endif

		_selectedSafe = safe;
		_selectedSafe.Explode();
		
		Invoke("OnFinishExplosion", 1f);
	}
	
	private void OnFinishExplosion()
	{
		if (amountLabel != null && _data != null)
		{
			NGUITools.SetActive(amountLabel.gameObject, true);
			amountLabel.text = "Congratulations, you won $"+Utility.NumberFormat(_data.Credits)+"!";
		}
		
		if(_selectedSafe != null)
		{
			_selectedSafe.ResetTweenAlpha();
			
			if(chips != null)
			{
				NGUITools.SetActive(chips.gameObject, true);
				
				Vector3 pos = _selectedSafe.gameObject.transform.localPosition;
				pos.z = chips.gameObject.transform.localPosition.z;
				chips.gameObject.transform.localPosition = pos;
				
				Invoke("MoveChips", 1f);
			}
		}
	}
	
	private void MoveChips()
	{
		if(gameObject!=null && chips != null)
		{
			TweenPosition tweenPos = chips.gameObject.GetComponent<TweenPosition>();
			if(tweenPos != null)
			{
				tweenPos.from = chips.gameObject.transform.localPosition;
				tweenPos.enabled = true;
			}
		}
	}
	
	private void OnChipsDelivered()
	{
		if(chips!=null)
		{
			NGUITools.SetActive(chips.gameObject, false);
		}
		
		UserData profile = UserList.Instance.MyProfile;
		if(_data!=null && profile != null)
		{
			profile.Points = _data.Balance;
		}
	}
	
	private void OnClickOk()
	{
		ShowTransitionOut();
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
