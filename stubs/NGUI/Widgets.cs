// Stands in for NGUI's widgets (NGUI 2.x): UIWidget, UILabel, UISprite, UISlicedSprite, UITexture. They keep their
// state; nothing is drawn.
using System;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Size before the transform's scale (a sprite is one unit; its scale gives its pixels).
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}
}

public class UILabel : UIWidget
{
	// No font metrics here: a glyph is taken as half as wide as the font is high.
	const float GlyphWidth = 0.5f;

	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int lineWidth
	{
		set { mLineWidth = value; }
	}

	// Printed size in units of the font size (the transform's scale): widest line by number of lines.
	public override Vector2 relativeSize
	{
		get
		{
			float scale = transform.localScale.x > 0f ? transform.localScale.x : 1f;
			int perLine = mLineWidth > 0 ? Math.Max(1, (int)(mLineWidth / scale / GlyphWidth)) : int.MaxValue;
			int widest = 0;
			int lines = 0;
			foreach (string line in NGUITools.StripSymbols(mText).Split('\n'))
			{
				int len = line.Length;
				do
				{
					widest = Math.Max(widest, Math.Min(len, perLine));
					len -= perLine;
					lines++;
				}
				while (len > 0);
			}
			float x = Mathf.Max(widest * GlyphWidth, mLineWidth > 0 ? mLineWidth / scale : 1f);
			return new Vector2(x, Mathf.Max(lines, 1));
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}

public class UISlicedSprite : UISprite
{
	// Left, bottom, right, top border of the sprite's nine-slice: there is no atlas art here, so none.
	public Vector4 border
	{
		get { return Vector4.zero; }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;

	// Made on first use with NGUI's shader when the scene gave none.
	public Material material
	{
		get
		{
			if (mMat == null)
				mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
			return mMat;
		}
		set { mMat = value; }
	}

	public Texture mainTexture
	{
		get { return material.mainTexture; }
		set { material.mainTexture = value; }
	}
}
