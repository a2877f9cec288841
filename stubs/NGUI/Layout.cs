// Stands in for NGUI's panels and layout (NGUI 2.x): UIPanel, UIGrid, UITable (and UILayout, what they share),
// UIDraggablePanel, UIDragPanelContents, UICenterOnChild and SpringPanel. Positions are local positions; rotations are
// ignored.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Clipping area in the panel's space: centre x, y and size z (width), w (height).
	public Vector4 clipRange = Vector4.zero;
	public float alpha = 1f;
}

// What UIGrid and UITable share: Reposition lays out the active children in order, once started (asked before Start,
// it waits for it, as NGUI does); repositionNow asks for one at the next frame.
public abstract class UILayout : MonoBehaviour
{
	public bool repositionNow = false;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	protected void RepositionIfAsked()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t != null && t.gameObject.activeSelf)
				children.Add(t);
		}
		Arrange(children);
	}

	protected abstract void Arrange(List<Transform> children);
}

// Puts the children in one row of cells cellWidth apart (NGUI's horizontal grid with no line limit).
public class UIGrid : UILayout
{
	public float cellWidth = 200f;

	void Update()
	{
		RepositionIfAsked();
	}

	protected override void Arrange(List<Transform> children)
	{
		for (int i = 0; i < children.Count; i++)
			children[i].localPosition = new Vector3(cellWidth * i, 0f, children[i].localPosition.z);
	}
}

// Lays the children out in one row (NGUI's table with no column limit), left to right, each as wide as its widgets,
// centred vertically in the row, which is as high as the highest.
public class UITable : UILayout
{
	void LateUpdate()
	{
		RepositionIfAsked();
	}

	protected override void Arrange(List<Transform> children)
	{
		Bounds[] bounds = new Bounds[children.Count];
		float rowHeight = 0f;
		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			b.SetMinMax(Vector3.Scale(b.min, t.localScale), Vector3.Scale(b.max, t.localScale));
			bounds[i] = b;
			rowHeight = Mathf.Max(rowHeight, b.size.y);
		}
		float x = 0f;
		for (int i = 0; i < children.Count; i++)
		{
			Bounds b = bounds[i];
			Vector3 pos = children[i].localPosition;
			pos.x = x - b.min.x;
			pos.y = -b.max.y + (b.size.y - rowHeight) * 0.5f;
			children[i].localPosition = pos;
			x += b.max.x - b.min.x;
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// Moves the panel (and its clipping the other way) so that the clipped view shows the contents from their top left.
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
			return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		if (b.size.x == 0f && b.size.y == 0f)
			return;
		Vector4 cr = panel.clipRange;
		float ox = b.min.x + cr.z * 0.5f, oy = b.max.y - cr.w * 0.5f;
		Vector3 pos = transform.localPosition;
		pos.x += cr.x - ox;
		pos.y += cr.y - oy;
		transform.localPosition = pos;
		cr.x = ox;
		cr.y = oy;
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

	/// <summary>
	/// This stub centres only when enabled, while NGUI's UICenterOnChild also re-centres each time
	/// a drag of the panel ends.
	/// </summary>
	void OnEnable()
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
