/*
 * Builds a strip of canned chat phrases. On Start it sizes the panel's clip area to the screen,
 * clones one shortcut view per phrase into the grid, and after a short delay springs the panel so
 * the items line up. Each clone's onClickShortcut event goes to OnClickShortcut, which raises
 * onSelectedShortcut with the phrase.
 */
using UnityEngine;

public class ChatShortcutsList : MonoBehaviour 
{
	public UIDraggablePanel gridPanel;
	public UIGrid grid;

	public ChatShortcutView shortcutView;

	public delegate void OnSelectedShortcutDelegate(string shortcut);
	public event OnSelectedShortcutDelegate onSelectedShortcut;
	
	void Start () 
	{
		ResizeList();

		string[] shortcuts = new string[]{"Good Game", "Nice Hand!", "Thank You!", "Nice Bluff", "OMG!!!", "Nice Catch", "Good Luck", "Well Done!", "Good Play!", "You're Lucky!", "Sorry", "Sick!", "Donkey!", "ONE TIME!"};
		for (int i = 0; i < shortcuts.Length; i++) 
		{
			CreateShortcut(shortcuts[i], i);
		}
			
		if (grid != null) 
		{
			grid.repositionNow = true;
			// The half-second delay lets the grid lay out its children before their bounds are
			// measured.
			Invoke("AlignItems", 0.5f);
		}
	}

	private void AlignItems()
	{
		if (grid == null || gridPanel == null) 
		{
			return;
		}

		UIPanel panel = gridPanel.gameObject.GetComponent <UIPanel>();
		if (panel != null) 
		{
			Vector4 clipRegion = panel.clipRange;
			Vector3 panelPos = gridPanel.gameObject.transform.localPosition;

			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gridPanel.gameObject.transform);
			float width = bounds.size.x;
			float x = clipRegion.x;
			// Content narrower than the clip shifts by half its width less one cell, and wider
			// content by half the clip less one cell. With clip 800 and cell 200, width 600 gives
			// -200 and width 1000 gives -300.
			x += (width < clipRegion.z) ? -(width - grid.cellWidth) * 0.5f : -(clipRegion.z - grid.cellWidth) * 0.5f;
			
			SpringPanel.Begin(gridPanel.gameObject, new Vector3(x, panelPos.y, panelPos.z), 8);
		}
	}

	private void ResizeList()
	{
		if (gridPanel == null) 
		{
			return;
		}

		UIPanel panel = gridPanel.gameObject.GetComponent <UIPanel>();
		if (panel != null) 
		{
			Vector4 clipRegion = panel.clipRange;

			float screenW = Mathf.Round (Screen.width * GameParams.Instance.pixelSize);

			// This leaves a 180-unit margin split evenly, so clip x is always 90. For example,
			// screen 1024 gives width 844.
			float w = screenW - 180;
			clipRegion.z = w;
			clipRegion.x = Mathf.RoundToInt((screenW - w) * 0.5f);

			panel.clipRange = clipRegion;
		}
	}
	
	void OnDestroy() 
	{

	}

	private void CreateShortcut(string message, int idx)
	{
		if (grid == null || shortcutView == null) 
		{
			return;
		}

		// Each phrase gets its own clone of the template view, activated and wired to
		// OnClickShortcut.
		GameObject obj = NGUITools.AddChild(grid.gameObject, shortcutView.gameObject);
		if (obj != null) {
			NGUITools.SetActive(obj, true);
			ChatShortcutView shortcut = obj.GetComponent<ChatShortcutView>();
			if (shortcut != null) {
				shortcut.Shortcut = message; 
				shortcut.onClickShortcut += OnClickShortcut;
			}
		}

		grid.repositionNow = true;
	}

	private void OnClickShortcut(string message)
	{
		if(onSelectedShortcut != null) {
			onSelectedShortcut(message);
		}
	}
}
