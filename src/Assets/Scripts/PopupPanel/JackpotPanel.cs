/*
 * Popup announcing a jackpot winner. Start loads a resolution-specific background, and setting
 * Data fills the winner's name, the formatted amount in two labels and the avatar URL. Closing
 * plays the exit transition and destroys the panel when it finishes.
 */
using UnityEngine;

public class JackpotPanel : BasicPanel
{
 	public UILabel footerLabel;
	public UILabel amountLabel;
	public UILabel nameLabel;
	
	public Avatar avatar;
	
    public UITexture bgTex;
	
	// Data
	private JackpotWinnerData _data;
	
	public JackpotWinnerData Data
	{
		get
		{
			return _data;
		}
		set
		{
			_data = value;
			UpdateView();
		}
	}
	
	protected override void Start()
	{
		base.Start();
        // SETUP BG
        if (bgTex != null)
        {
            string suf = GameParams.Instance.resolutionSuffix;
            // The texture name gets GameParams.resolutionSuffix appended; if no such resource
            // loads, bgTex keeps its current material and active state.
            Texture2D tex = Resources.Load("Textures/jackpot-background" + suf, typeof(Texture2D)) as Texture2D;

            if (tex != null)
            {
                bgTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                bgTex.material.mainTexture = tex;
                NGUITools.SetActive(bgTex.gameObject, true);
            }
        }
		
		UpdateView();
	}
	
	private void OnDestroy()
	{
		_data = null;
	}
	
	private void UpdateView()
	{
		if(_data == null)
		{
			return;
		}
		
		// Update view for winner nickname and jackpot amount

		if(nameLabel != null)
		{
			nameLabel.text = _data.Name; 
		}
		
		// Formatted once and reused, so the amount label and the footer show the same text.
		string amount = "$" + Utility.NumberFormat(_data.Amount);
		
		if(amountLabel != null)
		{
			amountLabel.text = amount;
		}
		
		//additional footer
		if(footerLabel != null)
		{
			footerLabel.text = "Jackpot value won " + amount + "!";
		}
			
			// Update view for avatar
		if(avatar != null)
		{
			avatar.imageURL = _data.AvatarURL;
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
