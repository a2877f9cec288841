/*
 * Slides a chat bar between a hidden and a shown position with a TweenPosition, shows an input
 * field with a list of stored messages, and sends typed text or a picked shortcut as a public
 * message to the room in Data over the SmartFox connection. Awake works out both positions from
 * the screen height, and Start parks the bar hidden and subscribes to the shortcut list. On
 * iPhone, OnClickKeyboard only raises a flag; Update then waits until the on-screen keyboard
 * reports its area before placing the input and showing the list. Other platforms show the list at
 * once. Hide clears and deactivates the input and the list.
 */
using UnityEngine;
using SmartFoxClientAPI;
using Random = UnityEngine.Random;

public class ChatBar : MonoBehaviour
{
    public UIInput inputLabel;
    public UITextList chatList;
    public ChatShortcutsList shortcutsList;
    public UIButton keyboardButton;
    private ChatData _data;
    /// <summary>
    /// Hidden y sits 38 units below the screen's bottom edge in local units and shown y 38 above
    /// it; with Screen.height 640 and pixelSize 1 they are -358 and -282.
    /// </summary>
    private Vector3 _hiddenPos;
    private Vector3 _showPos;

    /// <summary>
    /// Set only by OnClickKeyboard on iPhone and cleared by Update after the input has been placed
    /// once.
    /// </summary>
    private bool _tuneInputPosition;

    public ChatData Data
    {
        get { return _data; }
        set
        {
            _data = value;
        }
    }

	// Use this for initialization
	void Awake ()
    {
        _hiddenPos = new Vector3(0f, -Screen.height * 0.5f * GameParams.Instance.pixelSize - 38f, 0f);
        _showPos = new Vector3(0f, -Screen.height * 0.5f * GameParams.Instance.pixelSize + 38f, 0f);
	}

    void Start()
    {
        gameObject.transform.localPosition = _hiddenPos;
        if (keyboardButton != null)
        {
            var pos = keyboardButton.gameObject.transform.localPosition;
            pos.x = -Screen.width*0.5f*GameParams.Instance.pixelSize + 135f;
            keyboardButton.gameObject.transform.localPosition = pos;
        }
        if (shortcutsList != null)
        {
            // Removed again in OnDestroy.
            shortcutsList.onSelectedShortcut += OnSelectedShortcut;
        }
    }

    void OnDestroy()
    {
        _data = null;
        if (shortcutsList != null) shortcutsList.onSelectedShortcut -= OnSelectedShortcut;
    }

    void Update()
    {
        if (_tuneInputPosition && Application.platform == RuntimePlatform.IPhonePlayer && TouchScreenKeyboard.visible)
        {
            // While the keyboard reports area.y of zero, the flag stays set and this check repeats
            // each frame, so placement waits for a non-zero keyboard area.
            if (TouchScreenKeyboard.area.y != 0)
            {
                _tuneInputPosition = false;
                if (inputLabel != null)
                {
                    NGUITools.SetActive(inputLabel.gameObject, true);
                    inputLabel.selected = true;
                    var pixelSize = GameParams.Instance.pixelSize;
                    var deviceModel = SystemInfo.deviceModel;
                    var pos = inputLabel.gameObject.transform.localPosition;
                    // The iPad branch uses area.y as it is; other devices double it and divide by
                    // pixelSize before offsetting from the bottom edge, each adding 40.
                    if (deviceModel.Contains("iPad"))
                    {
                        pos.y = Screen.height * 0.5f*pixelSize - TouchScreenKeyboard.area.y + 40;
                    }
                    else
                    {
                        pos.y = TouchScreenKeyboard.area.y * 2 / pixelSize - Screen.height * 0.5f * pixelSize + 40;
                    }
                    inputLabel.gameObject.transform.localPosition = pos;
                }
                // Runs after the input is moved because ShowChatList copies the input's y onto the
                // list.
                ShowChatList();
            }
        }
    }

    void OnClickKeyboard()
    {
        if (inputLabel != null)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // Hides the native text field that the platform keyboard would otherwise show
                // above itself.
                TouchScreenKeyboard.hideInput = true;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _tuneInputPosition = true;
            }
            else
            {
                ShowChatList();
            }
            NGUITools.SetActive(inputLabel.gameObject, true);
            inputLabel.selected = true;
        }
    }

    void OnSubmit()
    {
        if (_data != null && inputLabel != null)
        {
            // The text must be read before Hide, because Hide empties inputLabel.text.
            var message = NGUITools.StripSymbols(inputLabel.text);
            Hide();
            if (!string.IsNullOrEmpty(message) && SmartFox.Connection != null)
            {
                SmartFox.Connection.SendPublicMessage(message, _data.RoomId);
            }
        }
    }

    void ShowChatList()
    {
        if (chatList != null)
        {
            NGUITools.SetActive(chatList.gameObject, true);
            if (inputLabel != null)
            {
                var pos = chatList.gameObject.transform.localPosition;
                // The list is aligned vertically with the input field.
                pos.y = inputLabel.gameObject.transform.localPosition.y;
                chatList.gameObject.transform.localPosition = pos;
            }
            // The list is rebuilt from scratch on each call as "sender: message" lines, so
            // repeated calls never duplicate entries.
            chatList.Clear();
            if (_data != null)
            {
                var messages = _data.Messages;
                for (var i = 0; i < messages.Count; i++)
                {
                    chatList.Add(messages[i].SenderName + ": " + messages[i].Message);
                }
            }
        }
    }

    public bool IsHidden()
    {
        // Exact float match, so the bar counts as hidden only once a tween has finished at
        // _hiddenPos; mid-tween it is neither hidden nor shown.
        return gameObject.transform.localPosition.y == _hiddenPos.y;
    }

    public void Show()
    {
        var pos = gameObject.transform.localPosition;
        // Mid-tween or already shown, nothing happens.
        if (pos.y == _hiddenPos.y)
        {
            var tween = gameObject.GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.from = _hiddenPos;
                tween.to = _showPos;
                // Reset rewinds the tween so it plays from _hiddenPos again.
                tween.Reset();
                tween.enabled = true;
            }
        }
    }

    public void Hide()
    {
        var pos = gameObject.transform.localPosition;
        if (pos.y == _showPos.y)
        {
            var tween = gameObject.GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.from = _showPos;
                tween.to = _hiddenPos;
                tween.Reset();
                tween.enabled = true;
            }
        }
        // The input and list are cleared and deactivated even when the bar was not in the shown
        // position.
        if (inputLabel != null)
        {
            inputLabel.text = string.Empty;
            inputLabel.selected = false;
            NGUITools.SetActive(inputLabel.gameObject, false);
        }
        if (chatList != null)
        {
            NGUITools.SetActive(chatList.gameObject, false);
        }
    }

    /// <summary>
    /// Handler for a picked shortcut: the bar closes first, and the text is sent only when it is
    /// non-empty and both the connection and Data exist.
    /// </summary>
    private void OnSelectedShortcut(string message)
    {
        Hide();
        if (!string.IsNullOrEmpty(message) && SmartFox.Connection != null && _data != null)
        {
            SmartFox.Connection.SendPublicMessage(message, _data.RoomId);
        }
    }
}
