/*
 * Sets up the free-chips screen. Start records the scene name, gives the carpet and bonus-card
 * textures new unlit materials, then runs the base start. Enabling shows the background panel, and
 * the click handlers pass to base-class bonus and scratch-ticket actions.
 */
using UnityEngine;

public class FreeChipsScene : BasicScene {
	
	public UITexture floorTexture;		
	
	public UITexture bonusCardsTex;
	
	public UIPanel backgroundPanel;
	
	protected override void Start() {
		
		GameParams.Instance.CurrentSceneName = "FreeChips";
					
		string suf=GameParams.Instance.resolutionSuffix;
		
		if(floorTexture!=null) {								
			// The resolution suffix picks the texture variant; if it fails to load, the UITexture
			// keeps its current material.
			Texture2D carpet=(Texture2D)Resources.Load("Textures/carpet"+suf,typeof(Texture2D));			
			if(carpet!=null) {
				floorTexture.material=new Material(Shader.Find("Unlit/Transparent Colored"));
				floorTexture.material.mainTexture=carpet;
			}
		}
		
		if(bonusCardsTex!=null) {
			Texture2D cardsTex=(Texture2D)Resources.Load("Textures/bonus-card-panel"+suf,typeof(Texture2D));			
			if(cardsTex!=null) {
				bonusCardsTex.material=new Material(Shader.Find("Unlit/Transparent Colored"));
				bonusCardsTex.material.mainTexture=cardsTex;
			}
		}		
		
		base.Start();				
	}
	
	void OnEnable() {
		if(backgroundPanel!=null) {
			NGUITools.SetActive(backgroundPanel.gameObject,true);
		}
	}
	
	void OnClickBonusCards() {		
		OnBonusCards();
	}
	
	void OnClickClaim() {
		double prize=GameParams.Instance.ScratchPrize;
		// A prize of zero or less is ignored, so claiming does nothing.
		if(prize>0) {
			OnScratchTicket(prize);
		}
	}
	
}
