/*
 * Popup presenting a newly gained bonus card. SetData shows the card's sprite and ignores null,
 * Start loads a resolution-specific background before the base panel start, and closing destroys
 * the panel after its exit transition.
 */
using UnityEngine;

public class NewBonusCardPanel : BasicPanel
{
	public UISprite bonusCard;
	public UITexture bgTex;
	
	public void SetData(CardData card)
	{
		if(card != null)
		{
			if(bonusCard != null)
			{
				bonusCard.spriteName = card.GetBonusSpriteName();
			}
		}
	}
	
	protected override void Start()
	{
		if(bgTex != null)
		{
			string suf = GameParams.Instance.resolutionSuffix;
			Texture2D tex = Resources.Load("Textures/new-bonus-card-bg" + suf, typeof(Texture2D)) as Texture2D;
		
			if(tex != null)
			{
				bgTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				bgTex.material.mainTexture = tex;
				NGUITools.SetActive(bgTex.gameObject, true);
			}
		}
		
		// Called only after the background is set up, the reverse of JackpotPanel's order.
		base.Start();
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
