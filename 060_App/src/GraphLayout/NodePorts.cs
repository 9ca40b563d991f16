/*
 * Holds a node's self-loop port candidates and the loops attached to that node. Each of the four
 * sides owns three consecutive SidePortCandidate slots over the node's rectangle: row (side*3) and
 * column (side*3+1) are unmirrored, and cell (side*3+2) is mirrored. SetOrigin appends edges to a
 * list created on first use, which GetBounds and GetSelection expose.
 */
using GraphAlgorithms;
using System;

namespace GraphLayout
{
	internal class NodePorts : IGraphView
	{
		private App.Maps.IRectangle bounds;

		private IGeometryOptions[] candidates;

		private EdgeList2 edges = null;

		public NodePorts(App.Maps.IRectangle bounds)
		{
			this.bounds = bounds;
			this.candidates = new IGeometryOptions[12];
			this.candidates[0] = new SidePortCandidate(bounds, 0, false);
			this.candidates[1] = new SidePortCandidate(bounds, 0, false);
			this.candidates[2] = new SidePortCandidate(bounds, 0, true);
			this.candidates[3] = new SidePortCandidate(bounds, 1, false);
			this.candidates[4] = new SidePortCandidate(bounds, 1, false);
			this.candidates[5] = new SidePortCandidate(bounds, 1, true);
			this.candidates[6] = new SidePortCandidate(bounds, 2, false);
			this.candidates[7] = new SidePortCandidate(bounds, 2, false);
			this.candidates[8] = new SidePortCandidate(bounds, 2, true);
			this.candidates[9] = new SidePortCandidate(bounds, 3, false);
			this.candidates[10] = new SidePortCandidate(bounds, 3, false);
			this.candidates[11] = new SidePortCandidate(bounds, 3, true);
		}

		public virtual IGeometryOptions GetRow(int side)
		{
			// (4 + side) & 3 wraps the side into 0..3, e.g. side -1 gives 3 and slot 9.
			return this.candidates[(4 + side & 3) * 3];
		}

		public virtual IGeometryOptions GetCell(int side)
		{
			return this.candidates[2 + (4 + side & 3) * 3];
		}

		public virtual IGeometryOptions GetColumn(int side)
		{
			return this.candidates[1 + (4 + side & 3) * 3];
		}

		public virtual double GetRowHeight(int side)
		{
			side = 4 + side & 3;
			double result;
			// Even sides return the width and odd sides the height, e.g. side 1 gives Height.
			if ((side & 1) != 1)
			{
				result = this.bounds.Width;
			}
			else
			{
				result = this.bounds.Height;
			}
			return result;
		}

		public virtual int GetCount(int side)
		{
			side = (4 + side & 3) * 3;
			// Sums the counts of the side's three slots, stepping side from side*3 to side*3+2.
			return this.candidates[side++].GetCount() + this.candidates[side++].GetCount() + this.candidates[side++].GetCount();
		}

		public virtual double GetCellWidth(int side)
		{
			side = (4 + side & 3) * 3;
			// Largest GetMinX among the side's three candidates.
			return Math.Max(this.candidates[side].GetMinX(), Math.Max(this.candidates[side + 1].GetMinX(), this.candidates[side + 2].GetMinX()));
		}

		/// <summary>
		/// Null until SetOrigin first runs.
		/// </summary>
		public virtual EdgeList2 GetBounds()
		{
			return this.edges;
		}

		/// <summary>
		/// Null when no edge was ever added.
		/// </summary>
		public virtual ChainLink GetSelection()
		{
			ChainLink result;
			if (this.edges != null)
			{
				result = this.edges.FirstCell;
			}
			else
			{
				result = null;
			}
			return result;
		}

		public virtual void SetOrigin(Edge edge)
		{
			if (this.edges == null)
			{
				this.edges = new EdgeList2();
			}
			this.edges.Add(edge);
		}

		public virtual double GetColumnWidth(int side)
		{
			throw new NotSupportedException();
		}
	}
}
