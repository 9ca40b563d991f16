/*
 * Temporarily recasts the router's sphere of action as an edge selection so routing runs in
 * Parallel mode, then puts the original setting back. Validate checks that the provider the
 * current mode needs is registered. Prepare records the current sphere and edge-selection provider
 * before swapping in a filter, and Apply also freezes the resulting selection into an edge map.
 * Restore must come after Prepare and reinstalls what was recorded.
 */
using GraphAlgorithms;
using App.Maps;
using OrthogonalRouting;
using Algorithms;

namespace GraphLayout
{
	internal class SpherePolicy
	{
		private sealed class AcceptAllFilter : DataProviderBase2
		{
			public override bool GetBoolValue(object item)
			{
				return true;
			}
		}

		/// <summary>
		/// Selects an edge when either endpoint is selected by the node accessor, and selects every
		/// edge when there is no accessor.
		/// </summary>
		private sealed class ProviderEdgeFilter : DataProviderBase2
		{
			private readonly ITypedAccessor accessor;

			public ProviderEdgeFilter(ITypedAccessor accessor)
			{
				this.accessor = accessor;
			}

			public override bool GetBoolValue(object item)
			{
				Edge edge = (Edge)item;
				if (accessor == null)
				{
					return true;
				}
				if (!accessor.GetBoolValue(edge.Source))
				{
					return accessor.GetBoolValue(edge.Target);
				}
				return true;
			}
		}

		private LayoutGraph graph;

		private OrthogonalRouting.OrthogonalEdgeRouter router;

		private sbyte savedSphere;

		private ITypedAccessor savedSelection;

		private IMutablePropertyStore selectionMap;

		public SpherePolicy(LayoutGraph graph, OrthogonalRouting.OrthogonalEdgeRouter router)
		{
			this.graph = graph;
			this.router = router;
		}

		internal virtual IMutablePropertyStore SavedPositions()
		{
			return selectionMap;
		}

		public virtual void Validate()
		{
			if (router.SphereOfAction == Stroke.Parallel)
			{
				if (graph.GetDataProvider(LayouterKeys.SelectedEdgesKey) == null)
				{
					throw new global::System.InvalidOperationException($"No DataProvider {LayouterKeys.SelectedEdgesKey} registered with graph!");
				}
			}
			else if (router.SphereOfAction == Stroke.Completed && graph.GetDataProvider(LayouterKeys.SelectedNodesKey) == null)
			{
				throw new global::System.InvalidOperationException($"No DataProvider {LayouterKeys.SelectedNodesKey} registered with graph!");
			}
		}

		public virtual void Apply()
		{
			Prepare();
			ITypedAccessor selection = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
			if (selection != null)
			{
				// Copies each edge's current boolean into an edge map, so the registered selection
				// no longer depends on the filter or provider that Prepare left in place.
				selectionMap = graph.CreateEdgeMap();
				for (IEdgeCursor cursor = graph.GetEdgeCursor(); cursor.IsValid; cursor.Advance())
				{
					selectionMap.SetBool(cursor.Edge, selection.GetBoolValue(cursor.Edge));
				}
				graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, selectionMap);
			}
		}

		public virtual void Prepare()
		{
			savedSphere = (sbyte)router.SphereOfAction;
			router.SphereOfAction = Stroke.Parallel;
			savedSelection = graph.GetDataProvider(LayouterKeys.SelectedEdgesKey);
			ITypedAccessor nodeSelection = graph.GetDataProvider(LayouterKeys.SelectedNodesKey);
			ITypedAccessor filter = null;
			// Only saved values 0 and 4 get a filter. For any other value the existing edge
			// selection stays registered, though the router is still switched to Parallel.
			switch (savedSphere)
			{
			case 0:
				filter = new AcceptAllFilter();
				break;
			case 4:
				filter = new ProviderEdgeFilter(nodeSelection);
				break;
			}
			if (filter != null)
			{
				router.SphereOfAction = Stroke.Parallel;
				graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, filter);
			}
		}

		public virtual void Restore()
		{
			// When the saved value is 2, the provider and sphere are left as Prepare set them.
			// Otherwise the earlier edge provider is put back, or the key is removed if there was
			// none.
			if (savedSphere != 2)
			{
				if (savedSelection != null)
				{
					graph.SetDataProvider(LayouterKeys.SelectedEdgesKey, savedSelection);
				}
				else
				{
					graph.RemoveDataProvider(LayouterKeys.SelectedEdgesKey);
				}
				router.SphereOfAction = (Stroke)savedSphere;
			}
			if (selectionMap != null)
			{
				graph.RegisterEdgeMap(selectionMap);
			}
		}
	}
}
