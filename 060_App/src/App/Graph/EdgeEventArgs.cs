/*
 * Event data for an edge, exposed both as the base entity and as a typed edge.
 */
using System;

namespace App.Graph
{
	public class EdgeEventArgs : EntityEventArgs
	{
		public EdgeEventArgs(IEdge edge) : base(edge)
		{
			// Runs after the base constructor has stored the value, so a null edge fails only
			// here.
			if (edge == null)
			{
				throw new ArgumentNullException("edge");
			}
			this.edge = edge;
		}

		public IEdge Edge
		{
			get
			{
				return edge;
			}
		}

		private readonly IEdge edge;
	}
}
