using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
	/// <summary>
	/// Base of the collections here: subclasses supply the typed enumerator, and the untyped one
	/// and the helpers are built on it.
	/// </summary>
	/// <typeparam name="T">The type of the items enumerated</typeparam>
	[Serializable]
	public abstract class EnumerableBase<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// True when any item matches, stopping at the first one.
		/// </summary>
		public bool Exists(Predicate<T> match)
		{
			foreach (T item in this)
			{
				if (match(item))
					return true;
			}
			return false;
		}
	}
}
