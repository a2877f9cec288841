/*
 * Lets the player scratch a 512 by 512 stencil texture that the surface's material reads as
 * "_Stencil". While the pointer is pressed inside the surface bounds, Update maps it into texture
 * space and stamps the brush texture along the path. On release, CheckIfReady counts still-clear
 * pixels at mip level 2. Once fewer than 30% remain, scratching stops, the surface is hidden and
 * onComplete is raised.
 */
using System;
using UnityEngine;

public class ScratchTicket : MonoBehaviour {
	public delegate void OnCompleteDelegate();
	public event OnCompleteDelegate onComplete = null;
	
	public GameObject eraseBrush;
	public GameObject surface;
	
	
	private Texture2D _stencilTex;	
	private Texture2D _brushTex;
	private GameObject _brushInst;	
	
	private bool _isScratching = false;
	private Bounds _bounds;
	
	private bool _scratchingAllowed = true;
	private Vector2 _lastSpot = Vector2.zero;
	
	void Start()
	{		
		int w = 512;
		int h = 512;
		
		// Mipmaps are on so CheckIfReady can sample a reduced level; every pixel starts fully
		// transparent.
		_stencilTex = new Texture2D(w, h, TextureFormat.ARGB32, true);
		Color32[] cols = new Color32[w * h];
		
		for (int i = 0; i < cols.Length; i++)
			cols[i] = Color.clear;
		
		_stencilTex.SetPixels32(cols);
		_stencilTex.Apply();
		
		if (surface != null)
			surface.gameObject.renderer.material.SetTexture("_Stencil", _stencilTex);
		
		if (eraseBrush != null)
		{
			_brushInst = Instantiate(eraseBrush) as GameObject;
			if (_brushInst != null)
			{
				_brushTex = _brushInst.renderer.material.mainTexture as Texture2D;
			}
		}
		
		Vector3 pos = gameObject.transform.localPosition;
		// The centre is the screen centre in scaled pixels, offset by the local position with y
		// subtracted; the size is the surface's local scale.
		pos.x = Mathf.Round(Screen.width * GameParams.Instance.pixelSize * 0.5f) + pos.x;
		pos.y = Mathf.Round(Screen.height * GameParams.Instance.pixelSize * 0.5f) - pos.y;
		_bounds = new Bounds(pos, surface.gameObject.transform.localScale);
	}
	
	void OnDestroy()
	{
		Destroy(_brushInst);
		Destroy(_stencilTex);
		
		_stencilTex = null;
		_brushTex = null;
	}
	
	void Update()
	{		
		if (!_scratchingAllowed || !_isScratching)
			return;
		
		if (surface != null)
		{
			Vector3 touchPos = (Input.touchCount == 0)?Input.mousePosition: new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
			if (_bounds.Contains(touchPos))
			{	
				// x is mirrored within the bounds before scaling: min.x 100, size.x 200 and
				// pointer x 150 give (200 - 50) * 2.7 = 405.
				touchPos.x = (_bounds.size.x - (touchPos.x - _bounds.min.x)) * 2.70f;
				touchPos.y = (touchPos.y - _bounds.min.y) * 2.10f;

				AddToStencil(_stencilTex, _brushTex, touchPos, 100);
			}
		}
	}
	
	
	private void AddToStencil(Texture2D stencilTex, Texture2D brushTex, Vector3 brushPosition, int brushSizePixels)
	{
		int stencilTexWidth = stencilTex.width;
		int stencilTexHeight = stencilTex.height;
		RenderTexture renderTex = RenderTexture.GetTemporary(stencilTexWidth, stencilTexHeight, 0, RenderTextureFormat.Default);
		
		// The stencil is copied into a temporary render texture, drawn on there, then read back
		// into itself.
		Graphics.Blit(stencilTex, renderTex);
		RenderTexture.active = renderTex;
		
		// A zero _lastSpot marks a new stroke. Anchoring it at the pointer makes the distance
		// zero, so a stroke's first frame stamps nothing.
		if(_lastSpot.Equals(Vector2.zero))
			_lastSpot = brushPosition;
		
		// initial vals
		float distBetween = Vector2.Distance(_lastSpot, brushPosition);
		// Stamps are spaced half a brush apart: a 120 pixel move with size 100 gives count 3 and
		// steps of 40.
		int count = Mathf.CeilToInt(distBetween / (brushSizePixels * 0.5f));
		
		// find difference
		float xDif = (brushPosition.x - _lastSpot.x) / count;
		float yDif = (brushPosition.y - _lastSpot.y) / count;
		
		for (int i = 0; i < count; i++)
		{
			_lastSpot.x += xDif;
			_lastSpot.y += yDif;
			
			Graphics.DrawTexture(new Rect(_lastSpot.x, 
											_lastSpot.y, 
											brushSizePixels, 
											brushSizePixels), 
											brushTex);
		}
		
		_lastSpot = brushPosition;
		
		stencilTex.ReadPixels(new Rect(0.0f, 0.0f, stencilTexWidth, stencilTexHeight), 0, 0, true);
		stencilTex.Apply();
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(renderTex);
	}
	
	private void OnPress(bool isPressed)
	{
		_isScratching = isPressed;		

		if (isPressed == false)
		{
			// Clearing the anchor keeps the next stroke from joining this one.
			_lastSpot = Vector2.zero;
			CheckIfReady();
		}
	}
	
	private void CheckIfReady()
	{
		Color32[] cols = _stencilTex.GetPixels32(2);
		int count = 0;
		
		int curLen = cols.Length;
		for (int i = 0; i < curLen; i++)
		{
			if (cols[i].a == 0)
				count ++;
		}
		
		// Mip level 2 of a 512 texture is 128 by 128, 16384 pixels, so completion needs at most
		// 4915 of them still clear.
		if (count * 1.0f / cols.Length < 0.3f)
			OnComplete();
	}
	
	private void OnComplete()
	{
		_scratchingAllowed = false;

		if (surface != null)
			NGUITools.SetActive(surface, false);
		
		if (onComplete != null)
			onComplete();
	}
}
