/*
 * Adapts enumerators so callers see IEnumerator<object>, one wrapping a non-generic IEnumerator
 * and the other an IEnumerator<T>. Both forward Current, MoveNext and Reset unchanged and differ
 * only in Dispose.
 */
using System.Collections;
using System.Collections.Generic;

namespace GraphLayout
{
    internal partial class CollectionUtils
    {
        private sealed class NonGenericEnumeratorAdapter : IEnumerator<object>
        {
            private IEnumerator enumerator;

            internal NonGenericEnumeratorAdapter(IEnumerator enumerator)
            {
                this.enumerator = enumerator;
            }

            /// <summary>
            /// This single property satisfies both IEnumerator&lt;object&gt;.Current and the
            /// non-generic IEnumerator.Current, since both return object.
            /// </summary>
            public object Current
            {
                get { return this.enumerator.Current; }
            }

            /// <summary>
            /// Empty because the non-generic IEnumerator has no Dispose to forward.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// MoveNext and Reset are explicit implementations, reachable only through an interface
            /// reference; Reset passes on whatever the wrapped enumerator does, including any
            /// exception it throws.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                return this.enumerator.MoveNext();
            }

            void IEnumerator.Reset()
            {
                this.enumerator.Reset();
            }
        }

        private sealed class GenericEnumeratorAdapter<T> : IEnumerator<object>
        {
            private IEnumerator<T> enumerator;

            internal GenericEnumeratorAdapter(IEnumerator<T> enumerator)
            {
                this.enumerator = enumerator;
            }

            /// <summary>
            /// When T is a value type, each read of Current boxes the element into a new object.
            /// </summary>
            public object Current
            {
                get { return this.enumerator.Current; }
            }

            public void Dispose()
            {
                this.enumerator.Dispose();
            }

            bool IEnumerator.MoveNext()
            {
                return this.enumerator.MoveNext();
            }

            void IEnumerator.Reset()
            {
                this.enumerator.Reset();
            }
        }
    }
}
