/*
 * Displays a chip pile as an amount label plus a stack of cloned chip sprites, one per entry
 * returned by the data's FormatChips. Assigning Data moves the onUpdate subscription from the old
 * data to the new one and redraws, so later data changes redraw the pile; OnDestroy drops that
 * subscription. UpdateView sizes the background to the label, grows or shrinks the sprite list to
 * the chip count, then sets each sprite's name. MoveTo slides the pile to a position and by
 * default destroys the pile's GameObject when the move ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChipsPileView : MonoBehaviour 
{
	public UISprite chipsSprite;
	public UILabel amountLabel;
	public UISlicedSprite backgroundSprite;

	private ChipsPileData _data;
	/// <summary>
	/// Clones in stack order; a sprite's index j sets both its height and its draw depth.
	/// </summary>
	private IList<UISprite> _chips = new List<UISprite>();

	public ChipsPileData Data
	{
		get {return _data;}
		set {
			// Unsubscribe before replacing _data, or the old data would keep redrawing this view.
			if(_data != null) {
				_data.onUpdate -= UpdateView;
			}

			_data = value;
			UpdateView();

			if(_data != null) {
				_data.onUpdate += UpdateView;
			}
		}
	}

	void Start () 
	{

	}

	void OnDestroy() 
	{
		if(_data != null) {
			_data.onUpdate -= UpdateView;
			_data = null;
		}
		_chips = null;
	}

	private void UpdateView()
	{
		if(_data == null) {
			return;
		}

		if (amountLabel != null) {
			amountLabel.text = _data.FormatAmount();

			if (backgroundSprite != null) {
				Transform backTransform = backgroundSprite.transform;
				Transform amountTransform = amountLabel.transform;

				// Background scale is the label's relative size times its scale, plus the border;
				// e.g. size (3,1), scale (20,20) and border (8,8) give (68,28).
				Vector3 amountScale = amountTransform.localScale;
				Vector3 size = amountLabel.relativeSize;
				size.x *= amountScale.x;
				size.y *= amountScale.y;
				size.x += backgroundSprite.border.x;
				size.y += backgroundSprite.border.y;

				backTransform.localScale = size;
			}
		}

		IList<string> chips = _data.FormatChips();
		// Only positions from the current count upward get new clones; existing sprites are kept
		// and renamed below.
		if (chips.Count > _chips.Count && chipsSprite != null) 
		{
			int from = _chips.Count;
			for(int i = chips.Count, j = from; j < i; j++) 
			{
				GameObject obj = NGUITools.AddChild(gameObject, chipsSprite.gameObject);
				if(obj != null) 
				{
					NGUITools.SetActive(obj, true);

					Vector3 pos = obj.transform.localPosition;
					pos.x = -42.5f;
					// Each chip sits 5 units above the one below: j=0 at y 0.5 and j=2 at y 10.5,
					// and depth 200+j draws higher chips on top.
					pos.y = 0.5f + j * 5;
					obj.transform.localPosition = pos;

					Vector3 scale = obj.transform.localScale;
					scale.x = 21;
					scale.y = 21;
					obj.transform.localScale = scale;

					UISprite spr = obj.GetComponent<UISprite>();
					if(spr != null) {
						spr.depth = 200 + j;
						_chips.Add(spr);
					}
				}
			}
		} else if (chips.Count < _chips.Count) {
			// Removes from the top of the stack until the sprite count matches the chip count.
			while (chips.Count < _chips.Count) {
				UISprite spr = _chips[_chips.Count - 1];
				NGUITools.Destroy(spr.gameObject);
				_chips.Remove(spr);
			}
		}

		for (int i = 0; i < chips.Count; i++) 
		{
			// Skips indexes where a clone could not be created.
			if(_chips.Count > i && _chips[i] != null) {
				_chips[i].spriteName = chips[i];
			} 
		}
	}

	public void MoveTo(Vector3 to)
	{
		MoveTo (to, true);
	}

	public void MoveTo(Vector3 to, bool callFinished)
	{
		MoveTo (to, callFinished, 1);
	}

	public void MoveTo(Vector3 to, bool callFinished, float duration)
	{
		if (gameObject == null) {
			return;
		}

		// With a tween, the move starts from the current position; without one, the pile jumps
		// there and the finish handler runs at once.
		TweenPosition tween = gameObject.GetComponent<TweenPosition>();
		if (tween != null) {
			tween.from = gameObject.transform.localPosition;
			tween.to = to;
			tween.duration = duration;

			if (callFinished) {
				tween.callWhenFinished = "OnFinishedTweenPosition";
			}
			else {
				tween.callWhenFinished = null;
			}
			
			tween.Reset();
			tween.enabled = true;
		}
		else {
			gameObject.transform.localPosition = to;
			if (callFinished) {OnFinishedTweenPosition(null);}
		}
	}

	/// <summary>
	/// Destroys the whole pile, so a pile moved with callFinished true does not survive the move.
	/// </summary>
	private void OnFinishedTweenPosition(TweenPosition sender)
	{
		if (gameObject != null) {
			NGUITools.Destroy(gameObject);
		}
	}
}
