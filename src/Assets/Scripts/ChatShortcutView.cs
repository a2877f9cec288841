/*
 * A button for one chat shortcut: setting Shortcut writes the text into the button's child
 * UILabel, and a click raises onClickShortcut with that same text to any subscribers.
 */
using UnityEngine;

public class ChatShortcutView : MonoBehaviour
{
    public UIButton shortcutButton;
    private string _shortcut;

    public delegate void OnClickShortcutDelegate(string shortcut);
    public event OnClickShortcutDelegate onClickShortcut;

    public string Shortcut
    {
        get { return _shortcut; }
        set { _shortcut = value; UpdateView(); }
    }

	void Start ()
    {
	}

    private void UpdateView()
    {
        if (shortcutButton != null)
        {
            var label = shortcutButton.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = _shortcut;
            }
        }
    }

    void OnClickShortcut()
    {
        if (onClickShortcut != null)
        {
            // No event is raised when nothing is subscribed.
            onClickShortcut.Invoke(_shortcut);
        }
    }
}
