// Stands in for UnityEngine.Transform: the parent/children tree, Find by path, local and world position, rotation, scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			// Write-only here, unlike Unity, where localRotation can also be read.
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Quaternion rotation
		{
			get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>
		/// Private here, while Unity exposes lossyScale as a public read-only property.
		/// </summary>
		Vector3 lossyScale
		{
			get { return _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 position
		{
			get { return _parent is null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}

		Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		// the world position, rotation and scale stay
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent))
					return;
				for (Transform t = value; !(t is null); t = t._parent)
					if (ReferenceEquals(t, this))
						throw new InvalidOperationException("A transform cannot be its own parent");
				bool was = _gameObject.activeInHierarchy;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (!(_parent is null))
					_parent._children.Remove(this);
				_parent = value;
				if (!(value is null))
					value._children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value is null ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
				bool now = _gameObject.activeInHierarchy;
				if (was != now)
					Engine.ApplyActive(_gameObject, now);
			}
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException, not Unity's
			// out-of-bounds UnityException.
			return _children[index];
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t._children)
					if (child._gameObject.name == part)
					{
						next = child;
						break;
					}
				if (next is null)
					return null;
				t = next;
			}
			return t;
		}
	}
}
