/*
 * Provides one shared enumerator over no items: MoveNext returns false, Current returns null, and
 * Reset does nothing.
 */
namespace Reflector.CodeModel.Assembly
{
	using Reflector.CodeModel;

	using System.Collections;
	
	internal class EmptyEnumerator : IEnumerator
	{
		private static readonly EmptyEnumerator empty = new EmptyEnumerator();

		public static IEnumerator Empty
		{
			get
			{
				return empty;
			}
		}

		#region IEnumerator Members

		public object Current
		{
			get
			{
				return null;
			}
		}

		public bool MoveNext()
		{
			return false;
		}
		
		public void Reset()
		{
		}

		#endregion
	}
}
