/*
 * Enumerator over no items: MoveNext always returns false and Current is null, and one shared
 * static instance serves every caller.
 */
using System;
using System.Collections;

namespace Reflector.Util
{
	internal class EmptyEnumerator : System.Collections.IEnumerator
	{
		public void Reset()
		{
		}

		public bool MoveNext()
		{
			return false;
		}

		public Object Current
		{
			get { return null; }
		}

		public static System.Collections.IEnumerator Empty
		{
			get
			{
				return empty;
			}
		}
		
		private static readonly EmptyEnumerator empty = new EmptyEnumerator();
	}
}
