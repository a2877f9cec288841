/*
 * Shows a message in a bubble sized around a UI label, then destroys the bubble after a countdown.
 * Setting Message, or Start, calls UpdateView, which fills the label, caps its width, resizes the
 * background and restarts the timer from Duration. Update then counts the timer down each frame.
 */
using UnityEngine;

public class ChatBubble : MonoBehaviour
{
    public int maxLineWidth = 120;

    public UILabel messageLabel;
    public UISlicedSprite backgroundSprite;
    private string _message = string.Empty;
    private float _duration = 3f;
    private int _sitNum = -1;
    private float _timer = 0f;

    public string Message
    {
        get { return _message; }
        set { _message = value; UpdateView(); }
    }

    /// <summary>
    /// A new value only takes effect at the next UpdateView and does not restart a running
    /// countdown.
    /// </summary>
    public float Duration
    {
        get { return _duration; }
        set { _duration = value; }
    }

    public int SitNum
    {
        get { return _sitNum; }
        set { _sitNum = value; }
    }

    void Start()
    {
        UpdateView();
    }

    void Update()
    {
        // A zero timer means no countdown was started, for example after an empty message, so the
        // bubble stays.
        if (_timer <= 0)
        {
            return;
        }
        _timer -= Time.deltaTime;
        if (_timer <= 0)
        {
            NGUITools.Destroy(gameObject);
        }
    }

    private void UpdateView()
    {
        if (string.IsNullOrEmpty(_message))
        {
            return;
        }

        if (messageLabel != null)
        {
            messageLabel.text = _message;

            var messageLabelTransform = messageLabel.transform;
            var lScale = messageLabelTransform.localScale;
            var relSizeVector3 = messageLabel.relativeSize;
            // Width is compared in scaled units: a relative width of 50 at scale 4 gives 200,
            // which is above 120, so wrapping is capped at 120.
            if (relSizeVector3.x*lScale.x > maxLineWidth)
            {
                messageLabel.lineWidth = maxLineWidth;
            }

            if (backgroundSprite != null)
            {
                var backgroundSpriteTransform = backgroundSprite.transform;

                var bsScaleVector3 = messageLabel.relativeSize;
                bsScaleVector3.x *= lScale.x;
                bsScaleVector3.y *= lScale.y;
                // The border x and z values pad the width and y and w pad the height, so the text
                // sits inside the sprite's edges.
                bsScaleVector3.x += backgroundSprite.border.x + backgroundSprite.border.z;
                bsScaleVector3.y += backgroundSprite.border.y + backgroundSprite.border.w;

                backgroundSpriteTransform.localScale = bsScaleVector3;
            }
        }
        _timer = _duration;
    }
}
