// Stand-in for Prime31's shared Facebook/plug-in types (namespace Prime31): the Graph API client, its verbs,
// the error record and the GUI base class the game's controller derives from.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb
	{
		GET
	}

	public class P31Error
	{
		public string message;
	}

	public class MonoBehaviourGUI : MonoBehaviour
	{
	}

	public class Facebook
	{
		private static readonly Facebook _instance = new Facebook();

		public static Facebook instance
		{
			get { return _instance; }
		}

		// "me" answers the signed-in account as the Graph API does: { "id": ..., "first_name": ... }
		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
		{
			P31Dispatcher.Post(() =>
			{
				// Unlike the Graph API, only "me" answers; other paths fail.
				if (graphPath == "me")
				{
					Dictionary<string, object> me = new Dictionary<string, object>();
					me["id"] = FacebookAccount.Id;
					me["first_name"] = FacebookAccount.FirstName;
					completionHandler(null, me);
				}
				else
				{
					completionHandler("Unknown path components: /" + graphPath, null);
				}
			});
		}
	}
}
