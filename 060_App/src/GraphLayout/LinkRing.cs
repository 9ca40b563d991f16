/*
 * Holds a ring of PlanarLink elements in unoriented LinkNode nodes between a head and a tail
 * sentinel. Each sentinel's inner link points into the ring and its outer link is null, so
 * FirstLink and LastLink are simply Neighbor(null) of a sentinel. SwapEnds reverses the whole
 * order without touching any node. Appending and splicing work through the node just before the
 * tail, using InsertBeside and SpliceFromRing, and splicing leaves the source ring empty.
 */
using Collections;
using System;

namespace GraphLayout
{
	internal class LinkRing
	{
		private LinkNode head;

		private LinkNode tail;

		/// <summary>
		/// Empty state: head.first is the tail and tail.second is the head, and each sentinel's
		/// other link is null.
		/// </summary>
		internal LinkRing()
		{
			this.head = new LinkNode(null, null, null);
			this.tail = new LinkNode(null, null, this.head);
			this.head.SetLink(0, this.tail);
		}

		internal virtual bool IsEmpty()
		{
			return this.head.Neighbor(null) == this.tail;
		}

		/// <summary>
		/// Resets both sentinels to the empty state; after SpliceFromRing has moved the nodes away,
		/// this empties the ring.
		/// </summary>
		internal virtual void CrossLinks()
		{
			this.head.SetLink(0, this.tail);
			this.head.SetLink(1, null);
			this.tail.SetLink(1, this.head);
			this.tail.SetLink(0, null);
		}

		/// <summary>
		/// Reversal takes constant time because nodes carry no direction. IsEmpty and the end
		/// lookups still work afterwards, since they only ask for the neighbor opposite a null
		/// link.
		/// </summary>
		internal virtual void SwapEnds()
		{
			LinkNode oldHead = this.head;
			this.head = this.tail;
			this.tail = oldHead;
		}

		public virtual IObjectIterator GetIterator()
		{
			return new LinkRing.LinkRingIterator(this);
		}

		internal virtual LinkNode AppendElement(PlanarLink element)
		{
			LinkNode node = new LinkNode(element, null, null);
			this.AppendLink(node);
			return node;
		}

		/// <summary>
		/// Finds the node before the last one, so InsertBeside puts link between the last node and
		/// the tail. On an empty ring that lookup gives the head and null, which still inserts
		/// between head and tail.
		/// </summary>
		internal virtual void AppendLink(LinkNode link)
		{
			LinkNode node = this.tail.Neighbor(null).Neighbor(this.tail);
			this.tail.Neighbor(null).InsertBeside(node, link);
		}

		internal virtual LinkNode PrependElement(PlanarLink element)
		{
			LinkNode node = new LinkNode(element, null, null);
			this.PrependLink(node);
			return node;
		}

		internal virtual void PrependLink(LinkNode link)
		{
			this.head.InsertBeside(null, link);
		}

		internal virtual void AppendRing(LinkRing ring)
		{
			LinkNode node = this.tail.Neighbor(null).Neighbor(this.tail);
			this.tail.Neighbor(null).SpliceFromRing(node, ring);
		}

		internal virtual void PrependRing(LinkRing ring)
		{
			this.head.SpliceFromRing(null, ring);
		}

		internal virtual void AppendReversedRing(LinkRing ring)
		{
			ring.SwapEnds();
			this.AppendRing(ring);
		}

		internal virtual void PrependReversedRing(LinkRing ring)
		{
			ring.SwapEnds();
			this.PrependRing(ring);
		}

		/// <summary>
		/// The loop stops just after element is returned, and the iterator's Remove detaches that
		/// node.
		/// </summary>
		internal virtual void RemoveElement(PlanarLink element)
		{
			IObjectIterator iterator = this.GetIterator();
			while (iterator.HasNext && iterator.Next() != element)
			{
			}
			iterator.Remove();
		}

		internal virtual LinkNode FirstLink()
		{
			return this.head.Neighbor(null);
		}

		internal virtual LinkNode LastLink()
		{
			return this.tail.Neighbor(null);
		}

		internal virtual LinkNode HeadSentinel()
		{
			return this.head;
		}

		internal virtual LinkNode TailSentinel()
		{
			return this.tail;
		}

		internal virtual PlanarLink FirstElement()
		{
			return this.head.Neighbor(null).GetElement();
		}

		internal virtual PlanarLink LastElement()
		{
			return this.tail.Neighbor(null).GetElement();
		}

		/// <summary>
		/// With one element, the second node is the tail, whose element is null.
		/// </summary>
		internal virtual PlanarLink SecondElement()
		{
			LinkNode node = this.head.Neighbor(null);
			if (node != null)
			{
				node = node.Neighbor(this.head);
			}
			return node.GetElement();
		}

		internal virtual LinkNode SecondLink()
		{
			LinkNode node = this.head.Neighbor(null);
			if (node != null)
			{
				node = node.Neighbor(this.head);
			}
			return node;
		}

		/// <summary>
		/// Returns null for a single element, where the node found is the head with a null element,
		/// and for an empty ring.
		/// </summary>
		internal virtual PlanarLink PenultimateElement()
		{
			LinkNode node = this.tail.Neighbor(null).Neighbor(this.tail);
			if (node != null)
			{
				return node.GetElement();
			}
			return null;
		}

		internal virtual LinkNode PenultimateLink()
		{
			LinkNode node = this.tail.Neighbor(null).Neighbor(this.tail);
			if (node != null)
			{
				return node;
			}
			return null;
		}

		internal virtual void RelinkLast(LinkNode link)
		{
			this.tail.Neighbor(null).ReplaceLink(this.tail, link);
		}

		internal virtual void RelinkFirst(LinkNode link)
		{
			this.head.Neighbor(null).ReplaceLink(this.head, link);
		}

		/// <summary>
		/// Example: ring [a, b, c] maps a to c and c to a, and throws for b. A one-element ring
		/// maps its element to itself.
		/// </summary>
		internal virtual PlanarLink OppositeEnd(PlanarLink element)
		{
			if (this.IsEmpty())
			{
				throw new Exception("Cannot search for the opposite element if list is empty!");
			}
			if (this.head.Neighbor(null).GetElement() == element)
			{
				return this.tail.Neighbor(null).GetElement();
			}
			if (this.tail.Neighbor(null).GetElement() == element)
			{
				return this.head.Neighbor(null).GetElement();
			}
			throw new Exception(string.Concat(new string[]
			{
				"Element ",
				element.ToString(),
				" is not at one of the ends of the list ",
				this.ToString(),
				"!"
			}));
		}

		/// <summary>
		/// False for an empty ring and for a single element, whose two ends are the same.
		/// </summary>
		internal virtual bool HasDistinctEnds()
		{
			return !this.IsEmpty() && this.head.Neighbor(null).GetElement() != this.tail.Neighbor(null).GetElement();
		}

		public override string ToString()
		{
			string text = "[";
			for (IObjectIterator iterator = this.GetIterator(); iterator.HasNext; text = text + "(" + iterator.Next().ToString() + ")")
			{
				if (text != "[")
				{
					text += ", ";
				}
			}
			return text + "]";
		}

		/// <summary>
		/// Walks from the head keeping the last two nodes visited, since a node alone cannot tell
		/// which neighbor is ahead.
		/// </summary>
		private sealed class LinkRingIterator : IObjectIterator
		{
			internal LinkNode previousLink;

			internal LinkNode currentLink;

			private readonly LinkRing ring;

			public LinkRingIterator(LinkRing ring)
			{
				this.ring = ring;
				this.previousLink = null;
				this.currentLink = this.ring.head;
			}

			public bool HasNext
			{
				get
				{
					return this.currentLink.Neighbor(this.previousLink) != this.ring.tail;
				}
			}

			public object Next()
			{
				LinkNode node = this.currentLink;
				this.currentLink = this.currentLink.Neighbor(this.previousLink);
				this.previousLink = node;
				return this.currentLink.GetElement();
			}

			/// <summary>
			/// Steps back one node and detaches the node Next last returned. Detach joins its
			/// neighbors, so the next call to Next returns the element after it.
			/// </summary>
			public void Remove()
			{
				LinkNode node = this.previousLink;
				this.previousLink = this.previousLink.Neighbor(this.currentLink);
				this.currentLink = node;
				this.currentLink.Neighbor(this.previousLink).Detach();
			}
		}
	}
}
