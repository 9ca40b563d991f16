/*
 * Gets a dictionary's value for a key, or creates one with a factory or the parameterless
 * constructor and adds it when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class CollectionUtils
	{
		public static TValue AddValueIfNotExists<TKey, TValue>(IDictionary<TKey, TValue> dict, TKey key)
			where TValue : new()
		{
			return AddValueIfNotExists(dict, key, () => new TValue());
		}

		public static TValue AddValueIfNotExists<TKey, TValue>(IDictionary<TKey, TValue> dict, TKey key, Func<TValue> ctor)
		{
			if (dict == null)
				throw new ArgumentNullException("dict");

			if (ctor == null)
				throw new ArgumentNullException("ctor");

			TValue value;

			// The factory runs only on a miss; an existing entry is returned as it is.
			if (!dict.TryGetValue(key, out value))
			{
				value = ctor();
				dict.Add(key, value);
			}

			return value;
		}
	}
}
