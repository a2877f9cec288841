// The user's part: a command a line drives the game as touches, keys and the servers would.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using BackendStandIn;
using SmartFoxStandIn;
using UnityEngine;

public static class Commands
{
	// starts the stand-in servers where sfs-config.xml and the back end point, then loads the login
	public static void Boot()
	{
		BackendServer.Start();
		XmlDocument config = new XmlDocument();
		config.Load(Path.Combine(Engine.ResourcesPath, "sfs-config.xml"));
		string zone = config.SelectSingleNode("//zone").InnerText;
		GameServer.Start(config.SelectSingleNode("//ip").InnerText, int.Parse(config.SelectSingleNode("//port").InnerText), zone);
		foreach (GameServerEntry entry in BackendServer.GameServers)
		{
			GameServer.Start(entry.Ip, entry.Port, zone);
		}
		SceneLoader.Register();
		Application.LoadLevel("Login");
		Engine.Frame();
	}

	// runs one command, then a second of frames
	public static void Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : string.Empty;
		switch (words[0])
		{
			case "send":
				Find(words[1]).SendMessage(words[2].Split(' ')[0], Argument(words[2]), SendMessageOptions.DontRequireReceiver);
				break;
			case "check":
				UICheckbox checkbox = Find(words[1]).GetComponent<UICheckbox>();
				checkbox.isChecked = words.Length > 2 ? words[2] == "on" : !checkbox.isChecked;
				break;
			case "type":
				UIInput input = Find(words[1]).GetComponent<UIInput>();
				input.text = words.Length > 2 ? words[2] : string.Empty;
				input.Submit();
				break;
			case "slide":
				Find(words[1]).GetComponent<UISlider>().sliderValue = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				break;
			case "pointer":
				string[] xy = rest.Split(' ');
				Engine.PointerPosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
				break;
			case "wait":
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				output.Write(Show());
				break;
			case "server":
				Server(rest);
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				return;
		}
		Engine.Run(1f);
	}

	// the game-server stand-in pushes what a real server starts by itself
	static void Server(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, 2);
		string text = words.Length > 1 ? words[1] : string.Empty;
		GameServer server = GameServer.Current;
		switch (words[0])
		{
			case "admin": server.PushAdmin(text); break;
			case "str": server.PushStr(text); break;
			case "xml": server.PushXml(text); break;
			case "lost": server.LoseConnection(); break;
			case "say":
				string[] said = text.Split(new[] { ' ' }, 2);
				server.PushPublic(int.Parse(said[0]), said.Length > 1 ? said[1] : string.Empty);
				break;
			case "object":
				string[] parts = text.Split(new[] { ' ' }, 2);
				server.PushObject(int.Parse(parts[0]), parts[1]);
				break;
		}
	}

	// "send PATH Message arg": the argument is an object when it names one, else a number, a flag or a text
	static object Argument(string messageAndArg)
	{
		string[] parts = messageAndArg.Split(new[] { ' ' }, 2);
		if (parts.Length < 2) return null;
		string arg = parts[1];
		GameObject go = TryFind(arg);
		int number;
		bool flag;
		if (go != null) return go;
		if (int.TryParse(arg, out number)) return number;
		if (bool.TryParse(arg, out flag)) return flag;
		return arg;
	}

	public static GameObject Find(string path)
	{
		GameObject go = TryFind(path);
		if (go == null) throw new ArgumentException("no active object at " + path);
		return go;
	}

	// a path from a root object, where "UI Root/" may be left out
	static GameObject TryFind(string path)
	{
		foreach (GameObject root in Engine.Roots)
		{
			if (!root.activeInHierarchy) continue;
			Transform found = path == root.name ? root.transform
				: path.StartsWith(root.name + "/") ? Walk(root.transform, path.Substring(root.name.Length + 1))
				: root.name == "UI Root" ? Walk(root.transform, path) : null;
			if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
		}
		return null;
	}

	static Transform Walk(Transform t, string path)
	{
		foreach (string part in path.Split('/'))
		{
			Transform next = null;
			for (int i = 0; i < t.childCount && next == null; i++) if (Name(t, i) == part) next = t.GetChild(i);
			if (next == null) return null;
			t = next;
		}
		return t;
	}

	// a child's name as show prints it: "name#n" for the n-th later sibling of the same name (tiles of a list)
	static string Name(Transform parent, int index)
	{
		string name = parent.GetChild(index).name;
		int n = 0;
		for (int i = 0; i < index; i++) if (parent.GetChild(i).name == name) n++;
		return n == 0 ? name : name + "#" + n;
	}

	// the screen: each active object that shows something, with its label text or sprite name
	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject root in Engine.Roots)
		{
			if (!root.name.StartsWith("_")) Show(root.transform, root.name, screen);
		}
		return screen.ToString();
	}

	static void Show(Transform t, string path, StringBuilder screen)
	{
		if (!t.gameObject.activeSelf) return;
		string what = Describe(t.gameObject);
		if (what != null) screen.AppendLine(path + what);
		for (int i = 0; i < t.childCount; i++)
		{
			Show(t.GetChild(i), path == "UI Root" ? Name(t, i) : path + "/" + Name(t, i), screen);
		}
	}

	static string Describe(GameObject go)
	{
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) return string.IsNullOrEmpty(label.text) ? null : "  \"" + label.text.Replace("\n", "\\n") + "\"";
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) return "  [input \"" + input.text + "\"]";
		UICheckbox checkbox = go.GetComponent<UICheckbox>();
		if (checkbox != null) return checkbox.isChecked ? "  [x]" : "  [ ]";
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) return "  [slider " + slider.sliderValue.ToString("0.##", CultureInfo.InvariantCulture) + "]";
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null) return string.IsNullOrEmpty(sprite.spriteName) ? null : "  <" + sprite.spriteName + ">" + (go.GetComponent<CustomCursor>() != null ? " at " + go.transform.localPosition : "");
		if (go.GetComponent<UIButton>() != null) return "  [button]";
		string picture = Picture(go);
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
		{
			if (script.GetType().Assembly == typeof(LoginScene).Assembly) return "  (" + script.GetType().Name + ")" + picture;
		}
		return picture == string.Empty ? null : picture;
	}

	// the picture a UITexture or a renderer shows: the art's name (a downloaded one has none) and its size
	static string Picture(GameObject go)
	{
		UITexture texture = go.GetComponent<UITexture>();
		Renderer renderer = go.GetComponent<Renderer>();
		Texture t = texture != null ? texture.mainTexture : renderer != null ? renderer.material.mainTexture : null;
		return t == null ? string.Empty : "  [picture " + (t.name == string.Empty ? "" : t.name + " ") + t.width + "x" + t.height + "]";
	}
}
