/*
 * Bar showing the global jackpot. Start loads a resolution-suffixed background into bgTex, and
 * Update rewrites the label from GameParams every frame so it follows jackpot changes.
 */
using UnityEngine;

public class JackpotInfoBar : MonoBehaviour
{

	public UILabel jackpotLabel;
	public UITexture bgTex;
	
	
	// Use this for initialization
	void Start () 
	{
		if(bgTex != null)
		{
			string suf = GameParams.Instance.resolutionSuffix;
			Texture2D tex = Resources.Load("Textures/progressive-jackpot-panel" + suf, typeof(Texture2D)) as Texture2D;
		
			if(tex != null)
			{
				bgTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				bgTex.material.mainTexture = tex;
			}
		}
	}
	
	void Update()
	{
		if(jackpotLabel != null)
		{
			jackpotLabel.text = "$" + Utility.NumberFormat(GameParams.Instance.GlobalJackpot);
		}
	}
}
