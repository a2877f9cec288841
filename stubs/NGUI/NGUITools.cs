// Stands in for NGUI's NGUITools and NGUIMath (NGUI 2.x): object helpers and widget bounds.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, local transform reset as NGUI does; the stand-in returns it active.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		if (go != null)
			go.SetActive(true);
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// Unparents a game object first so that grids and tables no longer count it during the rest of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null)
			return;
		GameObject go = obj as GameObject;
		if (go != null)
			go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}

	// A stand-in camera sees every layer.
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = o as Camera;
			if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy)
				return cam;
		}
		return null;
	}

	// Removes NGUI colour symbols: [RRGGBB] and [-].
	public static string StripSymbols(string text)
	{
		if (text == null)
			return null;
		for (int i = 0; i < text.Length; )
		{
			int len = SymbolLength(text, i);
			if (len > 0)
				text = text.Remove(i, len);
			else
				++i;
		}
		return text;
	}

	static int SymbolLength(string text, int i)
	{
		if (text[i] != '[' || i + 2 >= text.Length)
			return 0;
		if (text[i + 1] == '-')
			return text[i + 2] == ']' ? 3 : 0;
		if (i + 7 >= text.Length || text[i + 7] != ']')
			return 0;
		for (int j = i + 1; j < i + 7; j++)
			if (!System.Uri.IsHexDigit(text[j]))
				return 0;
		return 8;
	}
}

public static class NGUIMath
{
	// The half-pixel offset only applies to Direct3D (Windows) players; on Android the position stays as it is.
	public static Vector3 ApplyHalfPixelOffset(Vector3 pos, Vector3 scale)
	{
		return pos;
	}

	// Bounds of the active, enabled widgets under root, in root's local space (widgets are centred on their
	// transform and relativeSize big before its scale; rotations are ignored).
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled)
				continue;
			Vector2 size = w.relativeSize;
			for (int corner = 0; corner < 4; corner++)
			{
				Vector3 p = new Vector3((corner & 1) == 0 ? -0.5f * size.x : 0.5f * size.x, (corner & 2) == 0 ? -0.5f * size.y : 0.5f * size.y, 0f);
				p = ToAncestor(root, w.transform, p);
				min = any ? Vector3.Min(min, p) : p;
				max = any ? Vector3.Max(max, p) : p;
				any = true;
			}
		}
		if (!any)
			return new Bounds(Vector3.zero, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// A point in t's local space expressed in the space of its ancestor root (root's own transform not applied).
	internal static Vector3 ToAncestor(Transform root, Transform t, Vector3 p)
	{
		for (; t != null && t != root; t = t.parent)
			p = Vector3.Scale(t.localScale, p) + t.localPosition;
		return p;
	}

	// NGUI's frame-rate independent spring: from moves the share of the way to to that it covers in deltaTime.
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i)
			cumulative = Mathf.Lerp(cumulative, 1f, step);
		return Vector3.Lerp(from, to, cumulative);
	}
}
