// Stands in for the Unity player loop: the frame loop the host and the tests drive, life-cycle and message dispatch,
// and the hooks the other stand-ins use (web hosts, device log, keys, pointer, scene loader).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		public static Action<string> SceneLoader;
		public static Vector3 PointerPosition;
		public static int ScreenWidth = 1280;
		public static int ScreenHeight = 720;
		public static string PrefsPath = Environment.GetEnvironmentVariable("POKER_PREFS")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".poker-mafia", "playerprefs.txt");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static readonly List<string> DeviceLog = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		internal static readonly List<WWW> Requests = new List<WWW>();
		internal static readonly Dictionary<string, Func<string, IDictionary<string, string>, byte[]>> WebHosts =
			new Dictionary<string, Func<string, IDictionary<string, string>, byte[]>>(StringComparer.OrdinalIgnoreCase);
		static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static bool _inFrame;
		static string _levelToLoad;

		public static IEnumerable<GameObject> Roots
		{
			get { return Objects.Where(g => !g._destroyed && g.transform._parent is null).ToList(); }
		}

		public static void RegisterWebHost(string host, Func<string, IDictionary<string, string>, byte[]> handler)
		{
			WebHosts[host] = handler;
		}

		public static void PressKey(KeyCode key)
		{
			Input.Pressed.Add(key);
		}

		public static void Device(string what)
		{
			DeviceLog.Add(what);
			Console.WriteLine("[device] " + what);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++)
				Frame();
		}

		public static void Frame()
		{
			_inFrame = true;
			try
			{
				Time._frameCount++;
				Time._time += FrameTime;
				Input.NextFrame();
				WWW[] answered = Requests.ToArray();
				Requests.RemoveRange(0, answered.Length);
				foreach (WWW www in answered)
					www.Complete();
				RunStarts();
				// FixedUpdate runs exactly once per frame here, on the fixed 0.02-second step,
				// while Unity runs it zero or more times per frame as real time passes.
				CallAll("FixedUpdate");
				RunStarts();
				CallAll("Update");
				StepCoroutines();
				RunInvokes();
				RunStarts();
				CallAll("LateUpdate");
				ProcessDestroys();
			}
			finally
			{
				_inFrame = false;
			}
			if (_levelToLoad != null)
			{
				string level = _levelToLoad;
				_levelToLoad = null;
				LoadLevelNow(level);
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in Objects.ToArray())
				if (g.transform._parent is null)
					DestroyNow(g);
			foreach (MonoBehaviour b in Behaviours.ToArray())
				DestroyNow(b);
			Objects.Clear();
			Behaviours.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			Requests.Clear();
			_pendingStart.Clear();
			_pendingDestroy.Clear();
			_levelToLoad = null;
			Input.Pressed.Clear();
			Input.NextFrame();
			Input.NextFrame();
			Application._loadedLevelName = "";
			DeviceLog.Clear();
			Exceptions.Clear();
		}

		// ---- scene loading ----
		internal static void LoadLevel(string name)
		{
			if (_inFrame)
				_levelToLoad = name;
			else
				LoadLevelNow(name);
		}

		/// <summary>
		/// Unlike Unity, which builds the level from its scene file, here the new level's objects
		/// come only from SceneLoader; with none set, only the kept roots remain.
		/// </summary>
		static void LoadLevelNow(string name)
		{
			foreach (GameObject g in Objects.ToArray())
				if (g.transform._parent is null && !g._keep)
					DestroyNow(g);
			Application._loadedLevelName = name;
			if (SceneLoader != null)
				SceneLoader(name);
		}

		// ---- life cycle ----
		static void CallAll(string message)
		{
			foreach (MonoBehaviour b in Behaviours.ToArray())
				if (b._started && !b._destroyed && b._enabled && b._gameObject.activeInHierarchy)
					Call(b, message);
		}

		static void RunStarts()
		{
			while (_pendingStart.Count > 0)
			{
				MonoBehaviour[] list = _pendingStart.ToArray();
				_pendingStart.Clear();
				foreach (MonoBehaviour b in list)
				{
					if (b._started || b._destroyed || !b._enabled || !b._gameObject.activeInHierarchy)
						continue;
					b._started = true;
					Call(b, "Start");
				}
			}
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (b._destroyed)
				return;
			if (!b._awoken)
			{
				b._awoken = true;
				Call(b, "Awake");
			}
			if (b._enabled && !b._onEnabled && !b._destroyed && b._gameObject.activeInHierarchy)
			{
				b._onEnabled = true;
				Call(b, "OnEnable");
				if (!b._started)
					_pendingStart.Add(b);
			}
		}

		internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
		{
			if (b._onEnabled)
			{
				b._onEnabled = false;
				Call(b, "OnDisable");
			}
			if (stopCoroutines)
				b.StopAllCoroutines();
		}

		// activeInHierarchy of g changed to 'now': tell its components and the children that follow it
		internal static void ApplyActive(GameObject g, bool now)
		{
			foreach (Component c in g._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (now && !g.activeInHierarchy)
					return;
				if (b is null || b._destroyed)
					continue;
				if (now)
					Activate(b);
				else
					Deactivate(b, true);
			}
			foreach (Transform child in g.transform._children.ToArray())
				if (child._gameObject._activeSelf && !child._destroyed && (!now || g.activeInHierarchy))
					ApplyActive(child._gameObject, now);
		}

		// ---- destruction ----
		internal static void QueueDestroy(Object o)
		{
			if (!_pendingDestroy.Contains(o))
				_pendingDestroy.Add(o);
		}

		static void ProcessDestroys()
		{
			while (_pendingDestroy.Count > 0)
			{
				Object[] list = _pendingDestroy.ToArray();
				_pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o._destroyed)
				return;
			GameObject g = o as GameObject;
			if (g != null)
			{
				if (g.activeInHierarchy)
					ApplyActive(g, false);
				DestroyTree(g);
				Transform parent = g.transform._parent;
				if (!(parent is null))
					parent._children.Remove(g.transform);
				g.transform._parent = null;
				return;
			}
			Component c = o as Component;
			if (c is Transform)
			{
				DestroyNow(c._gameObject);
				return;
			}
			if (c != null)
			{
				DestroyComponent(c);
				c._gameObject._components.Remove(c);
				return;
			}
			o._destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g._components.ToArray())
				if (!(c is Transform))
					DestroyComponent(c);
			foreach (Transform child in g.transform._children.ToArray())
				DestroyTree(child._gameObject);
			g.transform._destroyed = true;
			g._destroyed = true;
			Objects.Remove(g);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Deactivate(b, true);
				if (b._awoken)
					Call(b, "OnDestroy");
				b.CancelInvoke();
				Behaviours.Remove(b);
				_pendingStart.Remove(b);
			}
			c._destroyed = true;
		}

		// ---- messages ----
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!_methods.TryGetValue(type, out byName))
				_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
							list.Add(m);
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		// Calls target's method 'name' (any visibility, inherited too); a one-parameter method gets arg. False: no such method.
		internal static bool Call(Component target, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo[] methods = Methods(target.GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo chosen = null;
			object[] args = null;
			if (hasArg)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
					{
						chosen = m;
						args = new object[] { arg };
						break;
					}
				}
			}
			if (chosen == null)
				chosen = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter does not match");
				return true;
			}
			try
			{
				IEnumerator routine = chosen.Invoke(target, args) as IEnumerator;
				MonoBehaviour mb = target as MonoBehaviour;
				if (routine != null && mb != null)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
			return true;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- invokes and coroutines ----
		static void RunInvokes()
		{
			foreach (Invocation inv in Invokes.ToArray())
			{
				if (!Invokes.Contains(inv) || inv.Time > Time._time + 1e-5)
					continue;
				Invokes.Remove(inv);
				if (!inv.Target._destroyed && !Call(inv.Target, inv.Method))
					Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called.");
			}
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in Coroutines.ToArray())
				if (!c.Done && c.Ready())
					c.Advance();
		}
	}

	internal sealed class Invocation
	{
		public MonoBehaviour Target;
		public string Method;
		public double Time;
	}
}
