/*
 * A safe in the lottery panel. It reports clicks through onClick, passing itself. It loads its
 * texture by name and can explode, restart its fade tweens and hide its timer arrow.
 */
using UnityEngine;

public class LotterySafe : MonoBehaviour {
	
	public delegate void OnClickDelegate(LotterySafe safe);
	public event OnClickDelegate onClick;
	
	public UITexture safe;
	
	public UISprite safeExplosion;
	
	public UISprite arrow;
	
	private string _safeTextureName = string.Empty;
	
	public string SafeTextureName
	{
		get{
			return _safeTextureName;
		}
		set{
			_safeTextureName = value;
			
			
			// The texture is loaded only when the safe widget exists and the name is not empty. If
			// the resource is missing, the current material is kept.
			if(safe != null && !string.IsNullOrEmpty(_safeTextureName))
			{
				Texture2D tex = (Texture2D)Resources.Load("Textures/" + _safeTextureName, typeof(Texture2D));
			
				if (tex != null) 
				{
					safe.material = new Material(Shader.Find("Unlit/Transparent Colored"));
					safe.material.mainTexture = tex;
				}
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// When NGUI sends this object its click message, onClick fires with this safe, so one handler
	/// can serve every safe.
	/// </summary>
	private void OnClick()
	{
		if(onClick != null)
			onClick(this);
	}
	
	/// <summary>
	/// Hides the safe texture, then shows the explosion sprite and starts its sprite animation.
	/// </summary>
	public void Explode()
	{
		if(safe!=null)
		{
			NGUITools.SetActive(safe.gameObject, false);
		}
		
		if(safeExplosion!=null)
		{
			NGUITools.SetActive(safeExplosion.gameObject, true);
			
			UISpriteAnimation anim = safeExplosion.gameObject.GetComponent<UISpriteAnimation>();
			if(anim != null)
			{
				anim.enabled = true;
			}
		}
	}

	public void ResetTweenAlpha()
	{
		// Every TweenAlpha on this object and its children is reset and re-enabled, so the fade
		// replays from its start.
		TweenAlpha[] tweens = gameObject.GetComponentsInChildren<TweenAlpha>();
		if(tweens!=null)
		{
			foreach(TweenAlpha tween in tweens)
			{
				tween.Reset();
				tween.enabled = true;
			}
		}
	}
	
	public void StopTimer()
	{
		if(arrow!=null)
		{
			NGUITools.SetActive(arrow.gameObject, false);
		}
	}
}
