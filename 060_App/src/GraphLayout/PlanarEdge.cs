/*
 * Represents an edge from a source to a target Vertex2 as a PlanarVertex ranked by its source; for
 * ranks 3 and 7, Name gives "3^7". It can sit in a PlanarEdgeList through the node passed to
 * SetNode. MarkDone sets the flag that IsPlaceholder returns and unlinks that node.
 */
using Collections;
using System;

namespace GraphLayout
{
	internal class PlanarEdge : PlanarVertex
	{
		private Vertex2 source;

		private Vertex2 target;

		private EdgeNode node;

		private bool done;

		internal PlanarEdge(Vertex2 source, Vertex2 target)
		{
			this.source = source;
			this.target = target;
		}

		public override string ToString()
		{
			if (this.links != null)
			{
				return string.Concat(new object[]
				{
					this.Rank(),
					"^",
					this.target.Rank(),
					": ",
					this.links.ToString()
				});
			}
			return string.Concat(this.Rank(), "^", this.target.Rank());
		}

		internal override string Name()
		{
			return string.Concat(this.Rank(), "^", this.target.Rank());
		}

		internal override Vertex2 Kind()
		{
			return this.source;
		}

		internal virtual Vertex2 GetTargetVertex()
		{
			return this.target;
		}

		/// <summary>
		/// Reverses the edge's own link ring in place and also calls Reverse on the target's port
		/// link.
		/// </summary>
		internal virtual void Reverse()
		{
			this.links.SwapEnds();
			if (this.target != null)
			{
				this.target.GetPort().Reverse();
			}
		}

		/// <summary>
		/// A second call does nothing more, because the node reference is cleared after unlinking.
		/// </summary>
		internal virtual void MarkDone()
		{
			this.done = true;
			if (this.node != null)
			{
				this.node.Unlink();
			}
			this.node = null;
		}

		internal virtual void ClearDone()
		{
			this.done = false;
		}

		internal virtual void SetNode(EdgeNode value)
		{
			this.node = value;
		}

		internal override int Rank()
		{
			return this.source.Rank();
		}

		/// <summary>
		/// Compares against the target's lowReach, not anything stored on the edge.
		/// </summary>
		internal virtual bool ReachesBelow(int value)
		{
			return this.target.GetLowReach() < value;
		}

		internal virtual bool ReachesExactly(int value)
		{
			return this.target.GetLowReach() == value;
		}

		internal override bool IsPlaceholder()
		{
			return this.done;
		}
	}
}
