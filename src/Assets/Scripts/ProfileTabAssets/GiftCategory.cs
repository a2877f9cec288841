/*
 * Turns a server object into GiftData items keyed by id; children that aren't SFSObjects are
 * skipped, and an item repeating an id replaces the earlier one.
 */
using System.Collections.Generic;
using SmartFoxClientAPI.Data;

public class GiftCategory : IDestroyable
{
	private IDictionary<int, GiftData> _items = new Dictionary<int, GiftData>();

	// data: the category's items, each an object read by GiftData
	public GiftCategory(SFSObject data)
	{
		foreach (object key in data.Keys())
		{
			SFSObject item = data.Get(key.ToString()) as SFSObject;
			if (item == null) continue;

			GiftData gift = new GiftData(item);
			this._items[gift.Id] = gift;
		}
	}

	public IDictionary<int, GiftData> Items
	{
		get { return this._items; }
	}

	public void Destroy()
	{
		this._items.Clear();
	}
}
