/*
 * Keeps an ordered list of expressions in an ArrayList and hands each operation to it, so the list
 * grows in place instead of being reallocated on every change. Only the indexer getter turns
 * stored objects back into IExpression, with a cast.
 */
namespace Reflector.CodeModel.Memory
{
	using System.Collections;

	public class ExpressionCollection : IExpressionCollection
	{
		/// <summary>
		/// Starts with zero capacity; ArrayList enlarges it on the first add.
		/// </summary>
		private ArrayList list = new ArrayList(0);
		
		#region ICollection Members

		public IEnumerator GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		public void CopyTo(System.Array array, int index)
		{
			this.list.CopyTo(array, index);
		}

		public void CopyTo(IExpression[] array, int index)
		{
			this.list.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IList Members

		public void Clear()
		{
			this.list.Clear();
		}

		public void Add(IExpression value)
		{
			this.list.Add(value);
		}

		public void AddRange(ICollection value)
		{
            // ArrayList.AddRange appends whatever value holds without checking the element type.
            // An element that is not an IExpression is stored here and would fail only at the cast
            // in the indexer getter.
            this.list.AddRange(value);
        }

		public void Remove(IExpression value)
		{
			// ArrayList.Remove drops the first equal element and does nothing when none matches.
			this.list.Remove(value);
		}

		public void RemoveAt(int index)
		{
			this.list.RemoveAt(index);
		}

		public void Insert(int index, IExpression value)
		{
			this.list.Insert(index, value);
		}

		public bool Contains(IExpression value)
		{
			return this.list.Contains(value);
		}

		public int IndexOf(IExpression value)
		{
			return this.list.IndexOf(value);
		}

		public IExpression this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if a non-expression object was added
				// through AddRange.
				return (IExpression) this.list[index];
			}
			set
			{
				this.list[index] = value;
			}
		}

		#endregion
	}
}
