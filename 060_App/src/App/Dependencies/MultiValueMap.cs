using System.Collections;

namespace App.Dependencies
{
	/// <summary>
	/// Holds any number of values under one key (the dependency proxies under an ID, the views of a
	/// data item or key). GetValues returns a separate list, empty for an unknown key, so callers may
	/// change the map while they walk it.
	/// </summary>
	internal class MultiValueMap
	{
		private readonly Hashtable lists = new Hashtable();

		public void Add(object key, object value)
		{
			ArrayList list = (ArrayList)lists[key];
			if (list == null)
			{
				list = new ArrayList();
				lists[key] = list;
			}
			list.Add(value);
		}

		/// <summary>
		/// Removes one value from under key; the key goes when its last value goes.
		/// </summary>
		public void Remove(object key, object value)
		{
			ArrayList list = (ArrayList)lists[key];
			if (list == null)
			{
				return;
			}
			list.Remove(value);
			if (list.Count == 0)
			{
				lists.Remove(key);
			}
		}

		public IList GetValues(object key)
		{
			ArrayList list = (ArrayList)lists[key];
			return list == null ? new ArrayList() : new ArrayList(list);
		}

		/// <summary>
		/// Each entry is a key and its list of values.
		/// </summary>
		public IDictionaryEnumerator GetEnumerator()
		{
			return lists.GetEnumerator();
		}

		public bool Contains(object key)
		{
			return lists.ContainsKey(key);
		}
	}
}
