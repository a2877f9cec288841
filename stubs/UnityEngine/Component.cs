// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (Invoke by name, coroutines), Coroutine and the
// serialization attribute.
using System;
using System.Collections;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public AudioSource audio
		{
			get { return _gameObject.audio; }
		}

		public Component GetComponent(Type type)
		{
			return _gameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			_gameObject.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b._awoken && !_destroyed && _gameObject.activeInHierarchy)
				{
					if (value)
						Engine.Activate(b);
					else
						Engine.Deactivate(b, false);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _onEnabled;
		internal bool _started;

		public void Invoke(string methodName, float time)
		{
			Engine.Invokes.Add(new Invocation { Target = this, Method = methodName, Time = Time._time + time });
		}

		public void CancelInvoke()
		{
			Engine.Invokes.RemoveAll(i => i.Target == (object)this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.Invokes.RemoveAll(i => i.Target == (object)this && i.Method == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (_destroyed || !_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.Coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.Coroutines.ToArray())
				if (c.Owner == (object)this)
					c.Stop();
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal bool Done;
		object _wait;
		int _frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Routine = routine;
		}

		internal void Stop()
		{
			Done = true;
			Engine.Coroutines.Remove(this);
		}

		// Another coroutine waits until it ends, a WWW until it is done, anything else (null, a number) a frame, as in Unity.
		internal bool Ready()
		{
			if (Time.frameCount <= _frame)
				return false;
			Coroutine inner = _wait as Coroutine;
			if (inner != null)
				return inner.Done;
			WWW www = _wait as WWW;
			return www == null || www.isDone;
		}

		internal void Advance()
		{
			_wait = null;
			bool more;
			try
			{
				more = Routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.Report(e);
				more = false;
			}
			if (!more || Done)
			{
				Stop();
				return;
			}
			_frame = Time.frameCount;
			_wait = Routine.Current;
		}
	}
}
