/*
 * Draws a card's sprite from CardData and redraws whenever that data raises onUpdate. The Data
 * setter moves the onUpdate subscription from the old data to the new one, and IsOpen switches
 * between face and back; both trigger a redraw.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class BaseCardView : MonoBehaviour
{
    protected CardData _data;
    protected bool _isOpen = true;

    public CardData Data
    {
        get { return _data; }
        set
        {
            // Unsubscribing from the old data first stops its updates from redrawing this view.
            if (_data != null)
            {
                _data.onUpdate -= UpdateView;
            }
            _data = value;
            UpdateView();
            if (_data != null) _data.onUpdate += UpdateView;
        }
    }

    public bool IsOpen
    {
        get { return _isOpen; }
        set { _isOpen = value; UpdateView(); }
    }

    protected virtual void UpdateView()
    {
        if (_data == null)
        {
            return;
        }

        // The UISprite must sit on this same GameObject, or nothing is drawn.
        var uiSprite = gameObject.GetComponent<UISprite>();
        if (uiSprite != null)
        {
            if (IsOpen)
            {
                uiSprite.spriteName = _data.GetSpriteName();
                var scale = uiSprite.gameObject.transform.localScale;
                // A face-up card is rescaled to 69 by 100, then drawn fully opaque white when
                // winning, or grey at 0.3 alpha when not.
                scale.x = 69;
                scale.y = 100;
                uiSprite.gameObject.transform.localScale = scale;
                if (_data.IsWinning)
                {
                    uiSprite.alpha = 1f;
                    uiSprite.color = Color.white;
                }
                else
                {
                    uiSprite.color = Color.grey;
                    uiSprite.alpha = 0.3f;
                }
            }
            else
            {
                // The back only swaps the sprite name; scale, color and alpha stay as they were.
                uiSprite.spriteName = "cards-back";
            }
        }
    }

    protected virtual void OnDestroy()
    {
        // Unsubscribes so the data no longer calls into a destroyed view.
        if (_data != null)
        {
            _data.onUpdate -= UpdateView;
            _data = null;
        }
    }
}
