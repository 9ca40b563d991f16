/*
 * Keeps a two-way map between the application's edges and the layout graph's edges in two
 * hashtables that Add fills together, so either edge can be found from the other.
 */
using GraphAlgorithms;
using System.Collections;
using App.Graph;

namespace Animation
{
	internal class EdgeMap
	{
		private readonly IDictionary yEdgesByOurEdge;

		private readonly IDictionary ourEdgesByYEdge;

		public ICollection OurEdges => yEdgesByOurEdge.Keys;

		public ICollection YEdges => ourEdgesByYEdge.Keys;

		internal EdgeMap()
		{
			yEdgesByOurEdge = new Hashtable();
			ourEdgesByYEdge = new Hashtable();
		}

		/// <summary>
		/// Hashtable.Add throws on a key that is already present, so mapping the same edge twice on
		/// either side fails.
		/// </summary>
		internal void Add(IEdge ourEdge, Edge yEdge)
		{
			yEdgesByOurEdge.Add(ourEdge, yEdge);
			ourEdgesByYEdge.Add(yEdge, ourEdge);
		}

		internal Edge GetYEdge(IEdge ourEdge)
		{
			// An unknown edge gives null, because the Hashtable indexer returns null for a missing
			// key.
			return yEdgesByOurEdge[ourEdge] as Edge;
		}

		internal IEdge GetOurEdge(Edge yEdge)
		{
			return ourEdgesByYEdge[yEdge] as IEdge;
		}
	}
}
