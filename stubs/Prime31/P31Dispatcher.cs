// Stand-in plumbing for the Prime31 plug-ins: the native side answers a frame later (UnitySendMessage);
// this hidden object delivers the queued answers at the next frame's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	internal class P31Dispatcher : MonoBehaviour
	{
		private static P31Dispatcher _runner;
		private static readonly List<Action> _pending = new List<Action>();

		public static void Post(Action answer)
		{
			if (_runner == null)
			{
				_pending.Clear();
				GameObject go = new GameObject("_Prime31");
				DontDestroyOnLoad(go);
				_runner = go.AddComponent<P31Dispatcher>();
			}
			_pending.Add(answer);
		}

		private void Update()
		{
			Action[] answers = _pending.ToArray();
			_pending.Clear();
			foreach (Action answer in answers) answer();
		}
	}
}
