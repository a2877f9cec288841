// Stands in for NGUI's UIAtlas, UIFont, UISpriteAnimation, UITextList and UIRoot (NGUI 2.x).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] UIAtlas mReplacement;

	// Another atlas this one forwards to (the game swaps in the atlas for the screen's resolution).
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set
		{
			for (UIAtlas rep = value; rep != null; rep = rep.mReplacement)
				if (rep == this)
					return;
			mReplacement = value;
		}
	}

	public List<Sprite> spriteList
	{
		get { return mReplacement != null ? mReplacement.spriteList : sprites; }
		set
		{
			if (mReplacement != null)
				mReplacement.spriteList = value;
			else
				sprites = value;
		}
	}

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		foreach (Sprite s in spriteList)
			if (s.name == name)
				return s;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	[SerializeField] UIFont mReplacement;
	[SerializeField] bool mDynamic = false;
	[SerializeField] int mDynamicFontSize = 16;

	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			for (UIFont rep = value; rep != null; rep = rep.mReplacement)
				if (rep == this)
					return;
			mReplacement = value;
		}
	}

	// True for a font drawn from a system font (sized at run time) rather than a bitmap.
	public bool isDynamic
	{
		get { return mReplacement != null ? mReplacement.isDynamic : mDynamic; }
		set
		{
			if (mReplacement != null)
				mReplacement.isDynamic = value;
			else
				mDynamic = value;
		}
	}

	public int dynamicFontSize
	{
		get { return mReplacement != null ? mReplacement.dynamicFontSize : mDynamicFontSize; }
		set
		{
			if (mReplacement != null)
				mReplacement.dynamicFontSize = value;
			else
				mDynamicFontSize = value;
		}
	}
}

// Plays the sprites of the UISprite's atlas whose names start with namePrefix, in name order.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mNames = new List<string>();
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;

	void Start()
	{
		mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
				if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix, StringComparison.Ordinal))
					mNames.Add(s.name);
			mNames.Sort(StringComparer.Ordinal);
		}
		mIndex = 0;
		if (mNames.Count > 0)
			mSprite.spriteName = mNames[0];
	}

	void Update()
	{
		if (!mActive || mNames.Count < 2 || framesPerSecond <= 0)
			return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mNames.Count)
			{
				mIndex = loop ? 0 : mNames.Count - 1;
				mActive = loop;
				if (!loop)
					break;
			}
		}
		mSprite.spriteName = mNames[mIndex];
	}
}

// Keeps the last maxEntries lines and shows them in textLabel, one a line.
public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int maxEntries = 50;

	List<string> mLines = new List<string>();

	public void Add(string text)
	{
		mLines.Add(text ?? "");
		while (maxEntries > 0 && mLines.Count > maxEntries)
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
