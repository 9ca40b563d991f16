/*
 * Models a tree node holding a parent link, a list of child nodes and a depth. Depth is derived
 * from the parent at construction unless passed in. AddChild only appends the child, leaving its
 * parent and depth untouched.
 */
using GraphLayout;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class Side : IListCursor
	{
		protected Side parent;

		protected ObjectLinkedList children;

		protected int depth;

		public Side()
			: this((Side)null)
		{
		}

		public Side(Side parentNode)
			: this(parentNode, (ObjectLinkedList)null)
		{
		}

		public Side(Side parentNode, ObjectLinkedList items)
		{
			parent = parentNode;
			children = items;
			// A root gets depth 0; otherwise depth is one more than the parent's, so a parent at
			// depth 2 gives 3.
			if (this.IsFirst())
			{
				depth = 0;
			}
			else
			{
				depth = parent.depth + 1;
			}
		}

		/// <summary>
		/// Depth is taken as given, not checked against the parent.
		/// </summary>
		public Side(Side parentNode, ObjectLinkedList items, int level)
		{
			parent = parentNode;
			children = items;
			depth = level;
		}

		public virtual GraphAlgorithms.ICursor GetItem()
		{
			// A null or empty child list is swapped for a fresh empty one, so a cursor is always
			// returned.
			if (this.IsLast())
			{
				children = new ObjectLinkedList();
			}
			return children.GetCursor();
		}

		public virtual void SetItems(ObjectLinkedList items)
		{
			children = items;
		}

		public virtual int GetPosition()
		{
			return depth;
		}

		public virtual void SetDepth(int level)
		{
			depth = level;
		}

		/// <summary>
		/// Returns the parent node itself, which Detach uses to reach the parent's child list.
		/// </summary>
		public virtual IListCursor Clone()
		{
			return parent;
		}

		public virtual void SetParent(Side parentNode)
		{
			parent = parentNode;
		}

		public virtual bool IsLast()
		{
			if (children == null)
			{
				return true;
			}
			if (children.Count == 0)
			{
				return true;
			}
			return false;
		}

		public virtual bool IsFirst()
		{
			if (parent == null)
			{
				return true;
			}
			return false;
		}

		public virtual void AddChild(Side child)
		{
			if (children == null)
			{
				children = new ObjectLinkedList();
			}
			children.Add(child);
		}

		public virtual void Detach()
		{
			// A root has no parent list to leave.
			if (!this.IsFirst())
			{
				Side parentNode = (Side)Clone();
				if (parentNode.children != null)
					parentNode.children.Remove(this);
			}
		}
	}
}
