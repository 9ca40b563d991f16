/*
 * Supplies string ids for graph nodes and edges. When an item's Tag exposes a dependency id, that
 * id's text is used.
 */
using System;
using Dependencies;
using ZalriLio.DependencyViewer.Engine;

namespace App.Graph
{
	internal class DependencyIdProvider : IGraphNamer
	{
		public DependencyIdProvider(DependencyViewerEngine engine)
		{
			this.engine = engine;
		}

		public string GetNodeId(INode node)
		{
			IHasDependencyId item = node.Tag as IHasDependencyId;
			if (item != null)
			{
				return item.DependencyViewerID.ToString();
			}
			// Untagged items get a fresh GUID on every call, so repeated calls for the same node
			// return different ids.
			return Guid.NewGuid().ToString();
		}

		public string GetEdgeId(IEdge edge)
		{
			IHasDependencyId item = edge.Tag as IHasDependencyId;
			if (item != null)
			{
				return item.DependencyViewerID.ToString();
			}
			return Guid.NewGuid().ToString();
		}

		private DependencyViewerEngine engine;
	}
}
