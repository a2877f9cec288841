// Stands in for UnityEngine.Object: destroyed objects compare equal to null; Destroy, Instantiate (deep copy of the
// object tree, inner references pointing at the copies), DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o is null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static implicit operator bool(Object o)
		{
			return !(o is null) && !o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a._destroyed;
			bool bNull = b is null || b._destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.QueueDestroy(obj);
		}

		// The game keeps root objects of its own.
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target)._keep = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.Objects)
			{
				if (g._destroyed || !g.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(g))
					found.Add(g);
				foreach (Component c in g._components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		// The game copies game objects only (prefabs).
		public static Object Instantiate(Object original)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject is accepted here, and passing a component throws
			// InvalidCastException. Unity instead copies that component's whole GameObject and
			// returns the copied component.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform._localPosition = source.transform.position;
			copy.transform._localRotation = source.transform.rotation;
			if (copy.activeInHierarchy)
				Engine.ApplyActive(copy, true);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy._activeSelf = false;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform._localPosition = source.transform._localPosition;
			copy.transform._localRotation = source.transform._localRotation;
			copy.transform._localScale = source.transform._localScale;
			foreach (Component c in source._components)
			{
				if (c is Transform)
					continue;
				Component componentCopy = copy.AddComponentQuietly(c.GetType());
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)componentCopy)._enabled = b._enabled;
				map[c] = componentCopy;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CopyTree(child._gameObject, map);
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			copy._activeSelf = source._activeSelf;
			return copy;
		}

		// Copies what Unity serializes: public and [SerializeField] fields, not [NonSerialized] ones nor delegates. The game's
		// components hold values, strings, objects and lists of them.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
						continue;
					object value;
					if (TryCopyValue(f.GetValue(from), f.FieldType, map, out value))
						f.SetValue(to, value);
				}
			}
		}

		static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (value == null || type.IsValueType || type == typeof(string))
				return true;
			Object o = value as Object;
			if (!(o is null))
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
					result = mapped;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type elementType = type.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value)
				{
					object item;
					TryCopyValue(element, elementType, map, out item);
					copy.Add(item);
				}
				result = copy;
				return true;
			}
			// Arrays and plain serializable classes reach this false, so such fields keep the
			// values the new component starts with. Unity copies them as well.
			return false;
		}
	}
}
