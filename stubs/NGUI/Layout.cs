// Stands in for NGUI's panels and layout (NGUI 2.x): UIPanel, UIGrid, UITable, UIDraggablePanel, UIDragPanelContents,
// UICenterOnChild and SpringPanel. Positions are local positions; rotations are ignored.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Clipping area in the panel's space: centre x, y and size z (width), w (height).
	public Vector4 clipRange = Vector4.zero;
	public float alpha = 1f;
}

static class LayoutChildren
{
	// The children a grid or table lays out: active ones only if hideInactive, by name if sorted.
	public static List<Transform> Of(Transform parent, bool sorted, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf))
				list.Add(t);
		}
		if (sorted)
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Puts the children in cells of cellWidth x cellHeight, left to right then downwards (maxPerLine a line).
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		int x = 0;
		int y = 0;
		foreach (Transform t in LayoutChildren.Of(transform, sorted, hideInactive))
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Lays the children out downwards in rows of `columns` cells (0: one row), each column as wide as its widest
	// child's widgets, each row as high as its highest, children centred vertically in their row.
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> children = LayoutChildren.Of(transform, sorted, hideInactive);
		int cols = columns > 0 ? Math.Min(columns, children.Count) : children.Count;
		int rows = cols > 0 ? (children.Count + cols - 1) / cols : 0;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colMin = new float[cols], colMax = new float[cols], rowHeight = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			b.SetMinMax(Vector3.Scale(b.min, t.localScale), Vector3.Scale(b.max, t.localScale));
			bounds[i] = b;
			int c = i % cols, r = i / cols;
			colMin[c] = r == 0 ? b.min.x : Mathf.Min(colMin[c], b.min.x);
			colMax[c] = r == 0 ? b.max.x : Mathf.Max(colMax[c], b.max.x);
			rowHeight[r] = Mathf.Max(rowHeight[r], b.size.y);
		}
		float xOffset = 0f, yOffset = 0f;
		for (int i = 0; i < children.Count; i++)
		{
			int c = i % cols, r = i / cols;
			Bounds b = bounds[i];
			Vector3 pos = children[i].localPosition;
			pos.x = xOffset + padding.x - colMin[c];
			pos.y = -yOffset - b.max.y + (b.size.y - rowHeight[r]) * 0.5f - padding.y;
			children[i].localPosition = pos;
			xOffset += colMax[c] - colMin[c] + padding.x * 2f;
			if (c == cols - 1)
			{
				xOffset = 0f;
				yOffset += rowHeight[r] + padding.y * 2f;
			}
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// Axes the contents can be dragged along (0: fixed).
	public Vector3 scale = Vector3.one;
	// Where ResetPosition puts the view over the contents: 0 left/top, 1 right/bottom.
	public Vector2 relativePositionOnReset = Vector2.zero;

	// Moves the panel (and its clipping the other way) so the clipped view shows the contents from
	// relativePositionOnReset.
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
			return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		if (b.size.x == 0f && b.size.y == 0f)
			return;
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, relativePositionOnReset.x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, relativePositionOnReset.y);
		Vector3 pos = transform.localPosition;
		if (scale.x != 0f)
		{
			pos.x += cr.x - ox;
			cr.x = ox;
		}
		if (scale.y != 0f)
		{
			pos.y += cr.y - oy;
			cr.y = oy;
		}
		transform.localPosition = pos;
		panel.clipRange = cr;
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

// Springs the draggable panel so that the child nearest the centre of its view comes to the centre.
public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void OnEnable()
	{
		Recenter();
	}

	public void Recenter()
	{
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag == null)
		{
			enabled = false;
			return;
		}
		UIPanel panel = drag.GetComponent<UIPanel>();
		if (panel == null)
			return;
		Vector3 center = new Vector3(panel.clipRange.x, panel.clipRange.y, 0f);
		float min = float.MaxValue;
		Transform closest = null;
		Vector3 closestPos = Vector3.zero;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf)
				continue;
			Vector3 p = NGUIMath.ToAncestor(drag.transform, t, Vector3.zero);
			p.z = 0f;
			float sqrDist = (p - center).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
				closestPos = p;
			}
		}
		if (closest == null)
		{
			mCenteredObject = null;
			return;
		}
		mCenteredObject = closest.gameObject;
		SpringPanel.Begin(drag.gameObject, drag.transform.localPosition - (closestPos - center), 8f).onFinished = onFinished;
	}
}

// Moves its object's local position towards target a bit more each frame (a spring), shifting the panel's clipping
// the other way so the view stays put, then calls onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	float mThreshold = 0f;

	void Update()
	{
		Transform trans = transform;
		if (mThreshold == 0f)
			mThreshold = (target - trans.localPosition).magnitude * 0.005f;
		bool trigger = false;
		Vector3 before = trans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		if (mThreshold >= (after - target).magnitude)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		trans.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panel.clipRange = cr;
		}
		if (trigger && onFinished != null)
			onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}
