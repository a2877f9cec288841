/*
 * Shows the scratch-ticket status bar. When the shared prize in GameParams is zero it shows the
 * hint and a progress bar that fills toward the next ticket. When the prize is positive it shows
 * the claim button and the red arrow instead. Start loads a background for the current resolution,
 * and Update redraws whenever the shared prize differs from the cached copy.
 */
using UnityEngine;

public class ScratchTicketInfoBar : MonoBehaviour
{
	public UILabel hintLabel;
	public UISlider progressBar;
	public UIButton claimButton;
	public GameObject redArrow;
	public UITexture bgTex;
	
	
	/// <summary>
	/// Cached copy of GameParams.Instance.ScratchPrize that Update compares against. While it is
	/// -1, UpdateView's tests for zero and for positive both fail, so every element it controls
	/// stays hidden.
	/// </summary>
	private double _prize = -1;
	
	protected void Start()
	{
		if(bgTex != null)
		{
			string suffix = GameParams.Instance.resolutionSuffix;
			
			Texture2D bgTexture = Resources.Load("Textures/scratch-win-panel" + suffix, typeof(Texture2D)) as Texture2D;
			if(bgTexture != null)
			{
				bgTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				bgTex.material.mainTexture = bgTexture;
			}
		}
		
		UpdateView();
	}
	
	protected void Update()
	{
		if(GameParams.Instance.ScratchPrize != _prize) UpdateView();
	
		if(_prize == 0 && SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			System.TimeSpan sub = System.DateTime.Now.Subtract(GameParams.Instance.ScratchTicketTime);
			
			if(progressBar != null)
			{
				// The bar fills over 20 minutes from the last ticket time. For example, 10 minutes
				// elapsed gives 10 / 20 = 0.5.
				progressBar.sliderValue = (float)sub.TotalMinutes / 20.0f;
			}
		}
	}
	
	protected void UpdateView()
	{
		_prize = GameParams.Instance.ScratchPrize;
		
		if(hintLabel != null)
		{
			NGUITools.SetActive(hintLabel.gameObject, _prize == 0);
		}
		
		if(progressBar != null)
		{
			NGUITools.SetActive(progressBar.gameObject, _prize == 0);
		}
		
		if(claimButton != null)
		{
			NGUITools.SetActive(claimButton.gameObject, _prize > 0);
		}
		
		if(redArrow != null)
		{
			NGUITools.SetActive(redArrow, _prize > 0);
		}
	}
}
