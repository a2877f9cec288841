// Stands in for NGUI's UIAtlas, UIFont, UISpriteAnimation, UITextList and UIRoot (NGUI 2.x). There is no art here:
// atlases hold no sprites and fonts are bitmap ones.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	// The atlas for the screen's resolution, which the game swaps in: there is no art to swap, so nothing reads it back.
	public UIAtlas replacement
	{
		set { }
	}
}

public class UIFont : MonoBehaviour
{
	// Only a font drawn from a system font is sized at run time: these are bitmap fonts.
	public bool isDynamic
	{
		get { return false; }
	}

	public int dynamicFontSize
	{
		set { }
	}
}

// Would play the sprites of its UISprite's atlas: there are none, so the sprite stays as it is.
public class UISpriteAnimation : MonoBehaviour
{
}

// Keeps the last MaxEntries lines and shows them in textLabel, one a line.
public class UITextList : MonoBehaviour
{
	/// <summary>
	/// This stub fixes the limit at 50, while NGUI's UITextList exposes maxEntries as a field with
	/// that default.
	/// </summary>
	const int MaxEntries = 50;

	public UILabel textLabel;

	List<string> mLines = new List<string>();

	public void Add(string text)
	{
		mLines.Add(text ?? "");
		while (mLines.Count > MaxEntries)
			mLines.RemoveAt(0);
		UpdateLabel();
	}

	public void Clear()
	{
		mLines.Clear();
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (textLabel != null)
			textLabel.text = string.Join("\n", mLines);
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
