// Stands in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _keep;
		readonly Transform _transform;
		/// <summary>
		/// Any int is kept here, while Unity's layer property accepts only 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Objects.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform._parent is null || _transform._parent._gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed)
				return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy)
				Engine.ApplyActive(this, !was);
		}

		public Component AddComponent(Type type)
		{
			Component c = AddComponentQuietly(type);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && activeInHierarchy)
				Engine.Activate(b);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponentQuietly(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
				Engine.Behaviours.Add(b);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !g.activeInHierarchy)
				return;
			found.AddRange(g.GetComponents<T>());
			foreach (Transform child in g._transform._children)
				Collect(child._gameObject, includeInactive, found);
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, value, true, options);
		}

		// as in Unity, an inactive object receives no message; its disabled behaviours do
		void Send(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in _components.ToArray())
					if (c is MonoBehaviour && !c._destroyed)
						received |= Engine.Call(c, methodName, value, hasArg);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
