// Stands in for Unity's WWW and WWWForm: a request is answered at the next frame by the in-process web host registered
// with Engine.RegisterWebHost for the URL's host; an unknown host fails as an offline device does. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			Fields[fieldName] = value ?? "";
		}
	}

	public sealed class WWW : IDisposable
	{
		readonly string _url;
		readonly Dictionary<string, string> _form;
		bool _isDone;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url)
		{
			_url = url;
			Engine.Requests.Add(this);
		}

		public WWW(string url, WWWForm form) : this(url)
		{
			_form = form == null ? null : new Dictionary<string, string>(form.Fields);
		}

		public bool isDone { get { return _isDone; } }
		public string error { get { return _error; } }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		internal void Complete()
		{
			Uri uri;
			Func<string, IDictionary<string, string>, byte[]> handler = null;
			if (!Uri.TryCreate(_url, UriKind.Absolute, out uri))
				_error = "Could not resolve host: " + _url;
			else if (!Engine.WebHosts.TryGetValue(uri.Host, out handler))
				_error = "Could not resolve host: " + uri.Host;
			if (handler != null)
			{
				try
				{
					byte[] body = handler(_url, _form);
					if (body == null)
						_error = "404 Not Found";
					else
						_bytes = body;
				}
				catch (Exception e)
				{
					Engine.Report(e);
					_error = "500 Internal Server Error";
				}
			}
			_isDone = true;
		}
	}
}
