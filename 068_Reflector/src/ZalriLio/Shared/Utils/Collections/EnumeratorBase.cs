using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
	/// <summary>
	/// Base of the enumerators here: subclasses supply Current, MoveNext and Reset, and the untyped
	/// Current and disposal come from here. The same class stands in
	/// 068_Reflector/src/EventLogging/ZalriLio.Reflector.Addin.cs, which stays out for its hidden strings.
	/// </summary>
	[Serializable]
	public abstract class EnumeratorBase<T> : DisposableBase, IEnumerator<T>, IDisposable, IEnumerator
	{
		public abstract T Current { get; }

		object IEnumerator.Current => Current;

		public abstract bool MoveNext();

		public abstract void Reset();
	}
}
