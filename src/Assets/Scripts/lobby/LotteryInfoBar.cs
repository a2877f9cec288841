/*
 * Draws a minutes-and-seconds countdown to the top of the hour on four digit sprites, over a
 * background texture picked for the current resolution.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LotteryInfoBar : MonoBehaviour {
	
	public List<UISprite> digits;
	
	public UITexture bgTex;
	// Use this for initialization
	void Start () {
		if(bgTex != null)
		{
			string suffix = GameParams.Instance.resolutionSuffix;
			Texture2D tex = (Texture2D)Resources.Load("Textures/hourly-lottery-panel"+suffix, typeof(Texture2D));
			
			if (tex != null) 
			{
				bgTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				bgTex.material.mainTexture = tex;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Update needs exactly four digit sprites, two for minutes and two for seconds.
		if (digits.Count != 4) return;
		
		DateTime now = DateTime.Now;
		string format = "0#";
		// At 12:34:05 this gives 25 minutes and 54 seconds, so digs is "2554" and the sprites
		// become digital-2, digital-5, digital-5 and digital-4.
		string digs = (59-now.Minute).ToString(format) + (59-now.Second).ToString(format);
		for(int i=0;i<4;i++)
		{
			if(digits[i] != null)
			{
				digits[i].spriteName = "digital-" + digs[i].ToString();
			}
		}
	}
}
