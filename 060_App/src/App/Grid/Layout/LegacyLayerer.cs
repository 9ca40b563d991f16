/*
 * Adapts a calculator that writes a layer number for each node into the layer collection. It
 * appends one layer per reported level and places every node in its numbered layer. It then
 * reverses each edge the calculator listed as reversed and returns the node map to the graph.
 */
using App.Maps;
using GraphAlgorithms;
using Hierarchic.Layering;
using System;

namespace App.Grid.Layout
{
	internal class LegacyLayerer : IRouter
	{
		private IDistanceCalculator oldLayerer;

		public LegacyLayerer(IDistanceCalculator oldLayerer)
		{
			if (oldLayerer == null)
			{
				throw new ArgumentNullException();
			}
			this.oldLayerer = oldLayerer;
		}

		public virtual void Layer2(LayoutGraph graph, ILayerCollection layers, INodeLookup nodeLookup)
		{
			EdgeList2 reversedEdges = new EdgeList2();
			IMutableStore layerMap = graph.CreateNodeMap();
			int layerCount = oldLayerer.Measure(graph, layerMap, reversedEdges);
			// Layers are appended in order, so layer i matches layer number i from the map.
			for (int i = 0; i < layerCount; i++)
			{
				layers.Insert(Level.Append, i);
			}
			INodeCursor cursor = graph.GetNodeCursor();
			while (cursor.IsValid)
			{
				Vertex node = cursor.Node;
				int layerIndex = layerMap.GetIntValue(node);
				layers.GetLayer(layerIndex).Add(node);
				cursor.Advance();
			}
			for (ChainLink cell = reversedEdges.FirstCell; cell != null; cell = cell.GetPrevious())
			{
				graph.ReverseEdge((Edge)cell.Info);
			}
			graph.RegisterNodeMap(layerMap);
		}

		public virtual IDistanceCalculator OldLayerer
		{
			get
			{
				return oldLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				oldLayerer = value;
			}
		}
	}
}
