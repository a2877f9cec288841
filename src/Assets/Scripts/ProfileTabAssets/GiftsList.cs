/*
 * Keeps one lazily created, scene-surviving holder of the gifts catalogue. Creating it through
 * Instance runs Init, which subscribes to extension responses and sends the gifts request if a
 * connection is up. Each matching xml answer replaces all categories, marks the list synchronized
 * and raises onUpdate. After that, GetGiftCategory and GetGiftById read the cached categories.
 */
using System.Collections.Generic;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

/*
	The gifts catalogue, asked of the server once:
	{ _cmd: "allGifts", <category name>: { <index>: { id, name, price, bonus, icon } } }
*/
public class GiftsList : MonoBehaviour
{
	public delegate void OnUpdateDelegate();
	public event OnUpdateDelegate onUpdate;

	private static GiftsList _instance = null;

	private IDictionary<string, GiftCategory> _categories;
	private bool _isSynchronized = false;

	public static GiftsList Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("_GiftsList");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GiftsList>();
				_instance.Init();
			}
			return _instance;
		}
	}

	public bool IsSynchronized
	{
		get { return _isSynchronized; }
	}

	private void Init()
	{
		_categories = new Dictionary<string, GiftCategory>();
		SFSEvent.onExtensionResponse += OnExtensionResponse;
		RequestGifts();
	}

	private void RequestGifts()
	{
		if (SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			SmartFox.Connection.SendXtMessage("texasLogin", SFSController.CMD_GET_GIFTS, null, "xml");
		}
	}

	public GiftCategory GetGiftCategory(string name)
	{
		return _categories.ContainsKey(name) ? _categories[name] : null;
	}

	public GiftData GetGiftById(int id)
	{
		foreach (GiftCategory category in _categories.Values)
		{
			// Categories are tried in dictionary enumeration order, so an id present in two
			// categories returns whichever is found first.
			if (category.Items.ContainsKey(id)) return category.Items[id];
		}
		return null;
	}

	private void OnExtensionResponse(object data, string type)
	{
		if (type != "xml") return;

		SFSObject obj = (SFSObject)data;
		if (obj.GetString("_cmd") != SFSController.CMD_ON_GET_GIFTS) return;

		// Cleared before refilling so that a category missing from the new answer does not linger.
		_categories.Clear();
		foreach (object key in obj.Keys())
		{
			SFSObject items = obj.Get(key.ToString()) as SFSObject;
			// Entries that aren't objects, such as the _cmd string, give null here and are
			// skipped.
			if (items != null)
			{
				_categories[key.ToString()] = new GiftCategory(items);
			}
		}

		_isSynchronized = true;
		if (onUpdate != null) onUpdate();
	}

	private void OnEnable()
	{
		if (_instance == null) _instance = this;
	}

	private void OnDestroy()
	{
		// The event is static, so without this it would keep referencing and calling this
		// destroyed component.
		SFSEvent.onExtensionResponse -= OnExtensionResponse;
		_categories = null;

		if (_instance == this) _instance = null;
	}
}
