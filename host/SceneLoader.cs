// The engine's part of loading a level: Unity's scenes can't be had, so each level is built from its script.
// A "UI Root" holds the level's object with the level's script; every serialized field of a component,
// GameObject, list or array type is filled with a new child named after the field, recursively.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneLoader
{
	public static readonly Dictionary<string, Type> Levels = new Dictionary<string, Type>
	{
		{ "Login", typeof(LoginScene) },
		{ "MainLobby", typeof(MainLobbyScene) },
		{ "SmallLobby2", typeof(SmallLobby2) },
		{ "GameRoom", typeof(GameRoomScene) },
		{ "FreeChips", typeof(FreeChipsScene) },
	};

	// as many items as the code indexes
	static readonly Dictionary<string, int> ListSizes = new Dictionary<string, int>
	{
		{ "sits", 9 }, { "communityCards", 5 }, { "potPositions", 9 }, { "cardsPosition", 2 },
		{ "chipsPackages", 7 }, { "packages", 7 }, { "_safes", 3 }, { "digits", 4 },
		{ "ticketPads", 9 }, { "headers", 5 }, { "delimiters", 2 }, { "cards", 5 }, { "hands", 10 },
		{ "icons", 4 }, { "nameLabels", 4 },
	};

	// prefabs the code copies with NGUITools.AddChild: not in the scene itself
	static readonly HashSet<string> Prefabs = new HashSet<string>
	{
		"chatBubble", "chipsPile", "chipsSprite", "expView", "fadePanel", "friendTile", "giftTile", "giftView",
		"gridViewItem", "itemView", "lbTile", "playerCard", "rewardAchiev", "rewardStats", "rewardXP",
		"serverTile", "shortcutView", "tablePreview", "tileView", "winningCell",
	};

	// objects the code holds as plain GameObjects that carried a component in the scenes
	static readonly Dictionary<string, Type> SceneParts = new Dictionary<string, Type>
	{
		{ "userView", typeof(UserViewInLobby) }, { "imageTex", typeof(Renderer) }, { "eraseBrush", typeof(Renderer) },
		{ "surface", typeof(Renderer) }, { "progressBar", typeof(Renderer) }, { "callButton", typeof(UISprite) },
	};

	// what a script's object carried beside it in the scenes (tweens idle until the code plays them)
	static readonly Dictionary<Type, Type[]> Requires = new Dictionary<Type, Type[]>
	{
		{ typeof(Avatar), new[] { typeof(Renderer) } }, { typeof(AvatarView), new[] { typeof(UITexture) } },
		{ typeof(IconView), new[] { typeof(UITexture) } }, { typeof(BaseCardView), new[] { typeof(UISprite), typeof(TweenPosition) } },
		{ typeof(FadePanel), new[] { typeof(TweenAlpha) } },
	};

	// and the label they held in a child
	static readonly HashSet<string> Labelled = new HashSet<string> { "callButton" };

	// list items that carried their index in a field in the scenes
	static readonly Dictionary<string, string> ItemIndex = new Dictionary<string, string> { { "sits", "sitNumber" } };

	// checkboxes whose receiver method was set in the scenes (NGUI's default is OnActivate)
	static readonly Dictionary<string, string> Functions = new Dictionary<string, string>
	{
		{ "sitOutCbx", "OnActivateSitOut" }, { "giftsTabButton", "OnActivateTab" }, { "achievTabButton", "OnActivateTab" },
		{ "expTabButton", "OnActivateTab" },
	};

	// checkboxes that the scenes had checked
	static readonly HashSet<string> Checked = new HashSet<string> { "giftsTabButton" };

	// fields that held an object another part of the level already holds (path from the field's owner)
	static readonly Dictionary<string, string> Shared = new Dictionary<string, string> { { "turnTimer", "tableView/turnTimer" } };

	// fields whose object sat under another field's object of the same owner (hidden with it)
	static readonly Dictionary<string, string> Under = new Dictionary<string, string>
	{
		{ "actionView", "gameAction" }, { "raiseSlider", "raiseBar" }, { "raiseValueLabel", "raiseBar" },
	};

	// checkboxes that were one radio group in the scenes
	static readonly HashSet<string> RadioButtons = new HashSet<string>
	{
		"tableViewButton", "gridViewButton", "friendsCbx", "worldCbx", "countryCbx", "giftsTabButton", "achievTabButton", "expTabButton",
	};

	// objects of a level that no field of its script holds, named after their scripts
	static readonly Dictionary<string, Type[]> LevelParts = new Dictionary<string, Type[]>
	{
		{ "FreeChips", new[] { typeof(ScratchTicketInfoBar), typeof(LotteryInfoBar), typeof(JackpotInfoBar) } },
	};

	// tweens the scenes had on an object, idle until the code plays them, and what they call on the owner when done
	static readonly Dictionary<string, string> Tweens = new Dictionary<string, string> { { "chips", "OnChipsDelivered" } };

	const int MaxDepth = 6;

	public static void Register()
	{
		Engine.SceneLoader = Load;
	}

	public static void Load(string level)
	{
		GameObject root = new GameObject("UI Root");
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		Fill(root.AddComponent<ResolutionSwitchController>(), 0);
		Fill(root.AddComponent<SceneStartPoint>(), 0);
		GameObject scene = new GameObject(level);
		scene.transform.parent = root.transform;
		Component script = scene.AddComponent(Levels[level]);
		Fill(script, 0);
		Type[] parts;
		if (LevelParts.TryGetValue(level, out parts)) foreach (Type t in parts) Part(script, t, t.Name, 0);
		GameObject cursor = new GameObject("cursor");
		cursor.transform.parent = root.transform;
		cursor.AddComponent<UISprite>().spriteName = "cursor";
		cursor.AddComponent<CustomCursor>();
		root.SetActive(true);
	}

	static void Fill(Component owner, int depth)
	{
		if (depth >= MaxDepth || owner.GetType().Assembly != typeof(LoginScene).Assembly) return;
		for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(owner) != null && !IsEmptyList(f.GetValue(owner))) continue;
				Transform shared = Shared.ContainsKey(f.Name) ? owner.transform.Find(Shared[f.Name]) : null;
				object value = shared != null ? shared.GetComponent(f.FieldType) : Make(owner, f.FieldType, f.Name, depth);
				if (value != null) f.SetValue(owner, value);
			}
		}
	}

	static bool IsEmptyList(object value)
	{
		return value is IList list && list.Count == 0;
	}

	static object Make(Component owner, Type type, string name, int depth)
	{
		if (type.IsArray)
		{
			Array array = Array.CreateInstance(type.GetElementType(), IsPart(type.GetElementType()) ? Size(name) : 0);
			for (int i = 0; i < array.Length; i++) array.SetValue(Part(owner, type.GetElementType(), name + i, depth), i);
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			Type item = type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(type);
			if (IsPart(item) || item.IsValueType)
			{
				for (int i = 0; i < Size(name); i++) list.Add(item.IsValueType ? Activator.CreateInstance(item) : Part(owner, item, name + i, depth));
				FieldInfo index = ItemIndex.ContainsKey(name) ? item.GetField(ItemIndex[name]) : null;
				for (int i = 0; index != null && i < list.Count; i++) index.SetValue(list[i], i);
			}
			return list;
		}
		return IsPart(type) ? Part(owner, type, name, depth) : null;
	}

	static int Size(string name)
	{
		int size;
		return ListSizes.TryGetValue(name, out size) ? size : 3;
	}

	static bool IsPart(Type type)
	{
		return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform);
	}

	static object Part(Component owner, Type type, string name, int depth)
	{
		GameObject go = new GameObject(name);
		Transform under = Under.ContainsKey(name) ? owner.transform.Find(Under[name]) : null;
		go.transform.parent = under != null ? under : owner.transform;
		if (Prefabs.Contains(name) || typeof(BasicPanel).IsAssignableFrom(type) || typeof(BasicBar).IsAssignableFrom(type))
		{
			go.SetActive(false);
		}
		if (type == typeof(GameObject))
		{
			if (SceneParts.ContainsKey(name)) Fill(go.AddComponent(SceneParts[name]), depth + 1);
			if (Labelled.Contains(name)) new GameObject("label", typeof(UILabel)).transform.parent = go.transform;
			return go;
		}
		foreach (KeyValuePair<Type, Type[]> required in Requires)
		{
			if (!required.Key.IsAssignableFrom(type)) continue;
			foreach (Type t in required.Value)
			{
				Component c = go.AddComponent(t);
				if (c is UITweener) ((UITweener)c).enabled = false;
			}
		}
		Component part = go.AddComponent(type);
		Receive(part, owner.gameObject);
		if (part is UICheckbox) ((UICheckbox)part).startsChecked = Checked.Contains(name);
		if (RadioButtons.Contains(name)) ((UICheckbox)part).radioButtonRoot = owner.transform;
		if (part is UIButton) new GameObject("Label").AddComponent<UILabel>().transform.parent = go.transform;
		if (part is UITextList) ((UITextList)part).textLabel = go.AddComponent<UILabel>();
		if (part is UICheckbox && Functions.ContainsKey(name)) ((UICheckbox)part).functionName = Functions[name];
		if (Tweens.ContainsKey(name))
		{
			TweenPosition tween = go.AddComponent<TweenPosition>();
			tween.enabled = false;
			tween.eventReceiver = owner.gameObject;
			tween.callWhenFinished = Tweens[name];
		}
		Fill(part, depth + 1);
		return part;
	}

	// a widget's eventReceiver is the object whose field it fills
	static void Receive(Component part, GameObject receiver)
	{
		FieldInfo f = part.GetType().GetField("eventReceiver", BindingFlags.Instance | BindingFlags.Public);
		if (f != null && f.FieldType == typeof(GameObject) && f.GetValue(part) == null) f.SetValue(part, receiver);
	}
}
