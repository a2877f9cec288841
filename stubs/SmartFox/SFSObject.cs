// Stands in for SmartFoxClientAPI.Data.SFSObject: the keyed data object of xml extension responses and objects sent
// between users. Keys keep their order; what goes over the wire is copied as SFS would serialize it (numbers as double,
// lists and tables as nested SFSObjects with "0", "1"... keys).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

namespace SmartFoxClientAPI.Data
{
	public class SFSObject
	{
		private readonly OrderedDictionary _data = new OrderedDictionary();

		public object Get(string key)
		{
			return key == null ? null : _data[key];
		}

		public string GetString(string key)
		{
			object v = Get(key);
			return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		public double GetNumber(string key)
		{
			object v = Get(key);
			if (v is string s)
			{
				double d;
				return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
			return v is IConvertible && !(v is bool) ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : 0;
		}

		public SFSObject GetObj(string key)
		{
			return Get(key) as SFSObject;
		}

		public ICollection Keys()
		{
			return new ArrayList(_data.Keys);
		}

		public void Put(string key, object value)
		{
			_data[key] = value;
		}

		public void PutNumber(string key, double value)
		{
			_data[key] = value;
		}

		public void PutList(string key, IList value)
		{
			_data[key] = Wire(value);
		}

		internal int Size()
		{
			return _data.Count;
		}

		// what the receiver gets: a deep copy in wire types
		internal SFSObject Copy()
		{
			SFSObject copy = new SFSObject();
			foreach (DictionaryEntry e in _data) copy._data[e.Key] = Wire(e.Value);
			return copy;
		}

		internal static object Wire(object v)
		{
			if (v == null || v is string || v is bool) return v;
			if (v is SFSObject o) return o.Copy();
			SFSObject r = new SFSObject();
			if (v is IDictionary d)
			{
				foreach (DictionaryEntry e in d) r._data[e.Key.ToString()] = Wire(e.Value);
				return r;
			}
			if (v is IEnumerable list)
			{
				int i = 0;
				foreach (object x in list) r._data[(i++).ToString()] = Wire(x);
				return r;
			}
			if (v is IConvertible) return Convert.ToDouble(v, CultureInfo.InvariantCulture);
			return v.ToString();
		}
	}
}
