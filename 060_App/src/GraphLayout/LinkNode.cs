/*
 * Implements an unoriented doubly linked ring node: its two links have no fixed forward side, so a
 * walker finds the next node with Neighbor, passing the node it came from. Sentinels keep one side
 * null, so Neighbor(null) gives their inner neighbor. Each edit updates both this node and its
 * neighbors, so every adjacent pair keeps pointing at each other.
 */
using System;

namespace GraphLayout
{
	internal class LinkNode
	{
		internal LinkNode first;

		internal LinkNode second;

		internal PlanarLink element;

		internal LinkNode(PlanarLink element, LinkNode first, LinkNode second)
		{
			this.element = element;
			this.first = first;
			this.second = second;
		}

		internal virtual PlanarLink GetElement()
		{
			return this.element;
		}

		/// <summary>
		/// If both links are equal, as on a fresh node whose links are both null, the first check
		/// wins and second is returned.
		/// </summary>
		internal virtual LinkNode Neighbor(LinkNode link)
		{
			if (link == this.first)
			{
				return this.second;
			}
			if (link == this.second)
			{
				return this.first;
			}
			throw new Exception("Link not known!");
		}

		internal virtual LinkNode LinkAt(int index)
		{
			if (index != 0)
			{
				return this.second;
			}
			return this.first;
		}

		internal virtual void SetLink(int index, LinkNode link)
		{
			if (index == 0)
			{
				this.first = link;
				return;
			}
			this.second = link;
		}

		internal virtual void ReplaceLink(LinkNode oldLink, LinkNode newLink)
		{
			if (oldLink == this.first)
			{
				this.first = newLink;
				return;
			}
			if (oldLink == this.second)
			{
				this.second = newLink;
				return;
			}
			throw new Exception("Link not known!");
		}

		internal virtual int IndexOfLink(LinkNode link)
		{
			if (link == this.first)
			{
				return 0;
			}
			if (link == this.second)
			{
				return 1;
			}
			throw new Exception("Element not adjacent to this element!");
		}

		/// <summary>
		/// Joins the two neighbors to each other before clearing both links, so the node can be
		/// inserted elsewhere.
		/// </summary>
		internal virtual LinkNode Detach()
		{
			if (this.first != null)
			{
				this.first.ReplaceLink(this, this.second);
			}
			if (this.second != null)
			{
				this.second.ReplaceLink(this, this.first);
			}
			this.first = null;
			this.second = null;
			return this;
		}

		/// <summary>
		/// Inserts node on the side of this node away from from. A null from works on a sentinel,
		/// whose outer link is null.
		/// </summary>
		internal virtual void InsertBeside(LinkNode from, LinkNode node)
		{
			if (from == this.first)
			{
				this.second.ReplaceLink(this, node);
				node.SetLink(1, this.second);
				this.second = node;
				node.SetLink(0, this);
				return;
			}
			if (from == this.second)
			{
				this.first.ReplaceLink(this, node);
				node.SetLink(0, this.first);
				this.first = node;
				node.SetLink(1, this);
				return;
			}
			throw new Exception("Link not known!");
		}

		/// <summary>
		/// Moves all of ring's nodes, first to last, in between this node and its neighbor away
		/// from from. CrossLinks then leaves ring empty.
		/// </summary>
		internal virtual void SpliceFromRing(LinkNode from, LinkRing ring)
		{
			if (!ring.IsEmpty())
			{
				if (from == this.first)
				{
					this.second.ReplaceLink(this, ring.LastLink());
					ring.RelinkLast(this.second);
					this.second = ring.FirstLink();
					ring.RelinkFirst(this);
				}
				else
				{
					if (from != this.second)
					{
						throw new Exception("Link not known!");
					}
					this.first.ReplaceLink(this, ring.LastLink());
					ring.RelinkLast(this.first);
					this.first = ring.FirstLink();
					ring.RelinkFirst(this);
				}
				ring.CrossLinks();
			}
		}

		/// <summary>
		/// node takes this node's orientation: its index side faces the old neighbor and its other
		/// side (index ^ 1) faces this node.
		/// </summary>
		internal virtual LinkNode InsertLink(int index, LinkNode node)
		{
			LinkNode neighbor = this.LinkAt(index);
			node.SetLink(index, neighbor);
			node.SetLink(index ^ 1, this);
			neighbor.ReplaceLink(this, node);
			this.SetLink(index, node);
			return node;
		}

		internal virtual LinkNode InsertElement(int index, PlanarLink element)
		{
			return this.InsertLink(index, new LinkNode(element, null, null));
		}
	}
}
