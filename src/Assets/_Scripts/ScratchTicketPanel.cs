/*
 * Runs a nine-pad scratch ticket. UpdateView deals three copies of the prize and random values
 * from GameConfig.tickets across the pads, and places a transparent highlight over each pad that
 * holds the prize. Pad clicks arrive through OnClickPad, which counts opens and wins. At three
 * wins or nine clicks it opens every pad, credits the prize to the local profile, notifies the
 * server and resets the shared ticket state. Setting Prize rebuilds the whole layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScratchTicketPanel : BasicPanel
{
	public UIButton okButton;
	
	public List<ScratchPad> ticketPads;
	public UISprite winningCell;
	
	public UITexture bgTex;
	
	public AudioClip scratchWinSound;
	
	
	private int _clickCounter = 0;
	private int _winningCounter = 0;
	private IList<GameObject> winningCells = new List<GameObject>();
	
	private double _prize = 5000000000.0;
	public double Prize
	{
		get { return _prize; }
		set
		{
			_prize = value;
			UpdateView();
		}
	}
	
	protected override void Start()
	{
		if(bgTex != null)
		{
			string suffix = GameParams.Instance.resolutionSuffix;
			
			Texture2D bgTexture = Resources.Load("Textures/scratch-ticket" + suffix, typeof(Texture2D)) as Texture2D;
			if(bgTexture != null)
			{
				bgTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				bgTex.material.mainTexture = bgTexture;
				
				NGUITools.SetActive(bgTex.gameObject, true);
			}
		}
	
		base.Start();
	
		foreach(ScratchPad current in ticketPads)
		{
			if(current != null)
			{
				current.onClick += new ScratchPad.OnClickDelegate(OnClickPad);
			}
		}
		
		UpdateView();
	}
	
	protected void OnDestroy()
	{
		foreach(ScratchPad current in ticketPads)
		{
			if(current != null)
			{
				current.onClick -= new ScratchPad.OnClickDelegate(OnClickPad);
			}
		}
		
		foreach(GameObject go in winningCells)
		{
			NGUITools.Destroy(go);
		}
		
		winningCells = null;
	}
	
	protected void UpdateView()
	{
		// A zero prize means no ticket is owed, so the pads keep whatever values they already
		// have.
		if(_prize == 0.0) return;
		
		foreach(GameObject go in winningCells)
		{
			NGUITools.Destroy(go);
		}
		// Old highlights are destroyed before new ones are made, so setting Prize more than once
		// does not stack overlays.
		winningCells.Clear();
	
		int[] numbers = GameConfig.tickets;
		
		IList<double> shuffleArray = new List<double>();
		shuffleArray.Add(_prize);
		shuffleArray.Add(_prize);
		shuffleArray.Add(_prize);
		// Fills the list up to nine values. A drawn number already present twice is rejected and
		// drawn again, so only the prize can appear three times.
		while(shuffleArray.Count < 9)
		{
			int numberIndex = UnityEngine.Random.Range(0, numbers.Length);
			int count = 0;
			for(int i = 0; i < shuffleArray.Count; i++)
			{
				if(shuffleArray[i] == numbers[numberIndex]) count ++;
			}
			
			if(count < 2) shuffleArray.Add(numbers[numberIndex]);
		}
		
		for(int i = 0; i < ticketPads.Count; i++)
		{
			if(ticketPads[i] != null && shuffleArray.Count > 0)
			{
				// Drawing a random remaining value and removing it deals the nine values to the
				// pads in shuffled order.
				int randomIndex = UnityEngine.Random.Range(0, shuffleArray.Count);
				double rndNumber = shuffleArray[randomIndex];
				shuffleArray.RemoveAt(randomIndex);
				
				ticketPads[i].Prize = rndNumber;
				ticketPads[i].IsWinning = false;
				
				if(rndNumber.Equals(_prize) && winningCell != null && container != null)
				{
					ticketPads[i].IsWinning = true;
					
					GameObject go = NGUITools.AddChild(container.gameObject, winningCell.gameObject);
					if(go != null)
					{
						// The highlight is scaled to 227 by 139 local units and starts with its
						// sprite fully transparent. It is placed over the matching pad.
						go.transform.localScale = new Vector3(227, 139, 1);
						winningCells.Add(go);
						
						UISprite sprite = go.GetComponent<UISprite>();
						if(sprite != null)
						{
							sprite.alpha = 0;
						}
						
						go.transform.localPosition = ticketPads[i].gameObject.transform.localPosition;
					}
				}
			}
		}
	}
	
	private void OnClickPad(ScratchPad pad)
	{
		if(null == pad) return;
		
		_clickCounter ++;
		if(pad.IsWinning) _winningCounter ++;
		
		pad.Open();
		
		// Three winning pads end the ticket early. Otherwise the ticket ends on the ninth click.
		if(_winningCounter >= 3 || _clickCounter >= 9)
		{
			OnCompleteTicket();
		}
	}
	
	private void OnCompleteTicket()
	{
		foreach(ScratchPad pad in ticketPads)
		{
			if(!pad.IsOpen) pad.Open();
		}
		
		if(okButton != null)
		{
			NGUITools.SetActive(okButton.gameObject, true);
		}
		
		if(audio != null && scratchWinSound != null)
		{
			audio.PlayOneShot(scratchWinSound);
		}
		
		foreach(GameObject go in winningCells)
		{
			NGUITools.SetActive(go, true);
		}
		
		UserData profile = UserList.Instance.MyProfile;
		if(profile != null)
		{
			// The prize is added to the local profile here. The server message below carries only
			// the command name and no amount.
			profile.Points += _prize;
		}
		
		if (SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("_cmd", "onTicketUpdate");
			SmartFox.Connection.SendXtMessage("texasLogin", "onTicketUpdate", hashtable, "xml");
		}
		
		// Stamping the time and zeroing the prize switches the info bar to its hint and progress
		// view, counting from this moment.
		GameParams.Instance.ScratchTicketTime = System.DateTime.Now;
		GameParams.Instance.ScratchPrize = 0;
		
		GameParams.Instance.RemoveNotificationsByType(1);
	}
	
	private void OnClickClose()
	{
		ShowTransitionOut();
	}
	
	protected override void OnFinishedTransitionOut(UITweener tween)
	{
		base.OnFinishedTransitionOut(tween);
		
		// Destroy
		NGUITools.Destroy(gameObject);
	}
}
