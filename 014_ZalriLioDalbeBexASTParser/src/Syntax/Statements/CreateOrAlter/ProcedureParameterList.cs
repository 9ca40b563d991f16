/*
 * Exposes an AST node's children as a read-only list of procedure parameters. Indexing, Count,
 * IndexOf and Contains each walk the child chain from the start, so each costs time linear in the
 * parameter count. CheckStructure runs the base check, then requires every child to carry the
 * parameter type and requires enumeration, indexing and the child count to agree. Every mutating
 * member throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public sealed class ProcedureParameterList : Element, IList<Element>, ICollection<Element>, IEnumerable<Element>, System.Collections.IEnumerable
	{
		/// <summary>
		/// The node type that CheckStructure requires of every child.
		/// </summary>
		private const int ParameterRefType = 191;

		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			// A null result means the base check passed; the extra checks then return this node
			// itself on any mismatch.
			if (ret == null)
			{
				int itemCount = 0;
				foreach (Element arg in this.GetChildren())
				{
					if (arg.Type != ParameterRefType)
					{
						return this;
					}
					itemCount++;
				}
				int i = 0;
				foreach (Element arg in this)
				{
					if (arg.Type != ParameterRefType)
					{
						return this;
					}
					// Compares by reference, so the third enumerated child must be the very node
					// this[2] returns.
					if (this[i] != arg)
					{
						return this;
					}
					i++;
				}
				if (itemCount != i)
				{
					return this;
				}
			}
			return ret;
		}

		public Element this[int index]
		{
			get
			{
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException("index", "Cannot access a negative parameter index");
				}
				int i = 0;
				// i tracks the position of arg, so index 2 returns the third sibling; an index at
				// or past the count leaves the loop and throws.
				for (AST arg = getFirstChild(); arg != null; i++, arg = arg.getNextSibling())
				{
					if (i == index)
					{
						return (Element)arg;
					}
				}
				throw new ArgumentOutOfRangeException("index", "Tried to access an out-of-range parameter");
			}
			set
			{
				throw new InvalidOperationException("ProcedureParameterLists are read-only");
			}
		}

		public int IndexOf(Element value)
		{
			// Starts at -1 so that a match on the first child returns 0.
			int index = -1;
			foreach (Element arg in this.GetChildren())
			{
				index++;
				if (arg == value)
				{
					return index;
				}
			}
			return -1;
		}

		public void Insert(int index, Element value)
		{
			throw new InvalidOperationException("ProcedureParameterLists are read-only");
		}

		public void RemoveAt(int index)
		{
			throw new InvalidOperationException("ProcedureParameterLists are read-only");
		}

		public int Count
		{
			get
			{
				int ret = 0;
				for (AST arg = getFirstChild(); arg != null; arg = arg.getNextSibling())
				{
					ret++;
				}
				return ret;
			}
		}

		public bool IsReadOnly => true;

		public void Add(Element value)
		{
			throw new InvalidOperationException("ProcedureParameterLists are read-only");
		}

		public void Clear()
		{
			throw new InvalidOperationException("ProcedureParameterLists are read-only");
		}

		public void CopyTo(Element[] array, int index)
		{
			// The target array's bounds are not checked here; SetValue throws when index plus
			// Count exceeds its length.
			foreach (Element arg in this.GetChildren())
			{
				array.SetValue(arg, index++);
			}
		}

		public bool Contains(Element value)
		{
			foreach (Element arg in this.GetChildren())
			{
				if (arg == value)
				{
					return true;
				}
			}
			return false;
		}

		public bool Remove(Element value)
		{
			throw new InvalidOperationException("ProcedureParameterLists are read-only");
		}

		public IEnumerator<Element> GetEnumerator()
		{
			return this.GetChildren().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
