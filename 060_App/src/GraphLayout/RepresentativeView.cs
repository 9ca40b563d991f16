/*
 * Base class for data objects stored on partition-tree nodes that act as an IListCursor. Each call
 * is forwarded to the wrapped Side in nodes, and any call that yields another tree node is mapped
 * through lookup to the data object stored on that node. Both nodes and lookup start as null and
 * must be set before any cursor method is used.
 */
namespace GraphLayout
{
	
	internal abstract class RepresentativeView : IListCursor
	{
		/// <summary>
		/// Walks the wrapped node's items, but Current returns the lookup data for each item
		/// instead of the Side itself. Every other member forwards to the inner cursor.
		/// </summary>
		internal class RepresentativeCursor : GraphAlgorithms.ICursor
		{
			internal GraphAlgorithms.ICursor inner;
			
			private readonly RepresentativeView owner;
			public RepresentativeCursor(RepresentativeView view, GraphAlgorithms.ICursor cursor)
			{
				owner = view;
				inner = cursor;
			}
			public virtual void Advance()
			{
				inner.Advance();
			}
			public virtual bool IsValid
			{
				get
				{
					return inner.IsValid;
				}
			}
			public virtual void Remove2()
			{
				inner.Remove2();
			}
			public virtual int Size
			{
				get
				{
					return inner.Size;
				}
			}
			public virtual void Initialize()
			{
				inner.Initialize();
			}
			public virtual void Reset()
			{
				inner.Reset();
			}
			public virtual object Current
			{
				get
				{
					Side node = (Side) inner.Current;
					return owner.lookup.GetData(node);
				}
			}
		}
		protected Side nodes;
		
		protected DataMappedGraph lookup;
		public RepresentativeView()
		{
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual Side get_Nodes()
		{
			return nodes;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Nodes(Side value)
		{
			nodes = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual DataMappedGraph get_Lookup()
		{
			return lookup;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void set_Lookup(DataMappedGraph value)
		{
			lookup = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual GraphAlgorithms.ICursor GetItem()
		{
			GraphAlgorithms.ICursor cursor = nodes.GetItem();
			return new RepresentativeView.RepresentativeCursor(this, cursor);
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int GetPosition()
		{
			return nodes.GetPosition();
		}
		/// <summary>
		/// Returns the data object that lookup holds for nodes.Clone(), not the Side itself.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual IListCursor Clone()
		{
			Side node = (Side) nodes.Clone();
			return (IListCursor) lookup.GetData(node);
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsLast()
		{
			return nodes.IsLast();
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsFirst()
		{
			return nodes.IsFirst();
		}
	}
}
