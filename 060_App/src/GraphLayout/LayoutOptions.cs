/*
 * Configures and runs an orthogonal layout. ApplyLayout builds an OrthogonalLayouter and asks the
 * virtual factories CreateTrack, CreateShape and CreateOptions for its edge router, representation
 * router and compaction phase. It copies the stored option values onto them, applies the layouter
 * to the graph and keeps the statistics for get_Result. The options are plain storage that is read
 * only when ApplyLayout runs, so setters must be called before it. Subclasses can swap stages by
 * overriding the factories or the virtual getters.
 */
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
	internal class LayoutOptions : CanonicalMultiStageLayouter
	{
		/// <summary>
		/// Selects the representation router in CreateShape: 0 and 1 are handled, and any other
		/// value yields null.
		/// </summary>
		protected short ShapeKind;

		/// <summary>
		/// Copied onto the compaction phase as PreferredWedge.
		/// </summary>
		protected short Spacing;

		/// <summary>
		/// Selects the edge router in CreateTrack: 0 to 4 are handled, and any other value yields
		/// null.
		/// </summary>
		protected short TrackKind;

		/// <summary>
		/// Copied onto the compaction phase as CompactorKind.
		/// </summary>
		protected short Margin;

		/// <summary>
		/// Stays null until an ApplyLayout run completes, and is replaced by each later run.
		/// </summary>
		private LayoutStatistics result;

		/// <summary>
		/// Default 3, copied onto the compaction phase as MinimumGap.
		/// </summary>
		private int depth = 3;

		/// <summary>
		/// Default 25, used both as the layouter spacing and as the compaction phase index.
		/// </summary>
		private int gap = 25;

		/// <summary>
		/// Copied onto the compaction phase as PreserveOrder; false unless set.
		/// </summary>
		private bool isEnabled;

		public LayoutOptions()
		{
			result = null;
			DisableAllStages();
		}

		public virtual int get_Gap()
		{
			return gap;
		}

		public virtual void set_Gap(int value)
		{
			gap = value;
		}

		public virtual short get_ShapeKind()
		{
			return ShapeKind;
		}

		public virtual void set_ShapeKind(short value)
		{
			ShapeKind = value;
		}

		public virtual short get_Spacing()
		{
			return Spacing;
		}

		public virtual void set_Spacing(short value)
		{
			Spacing = value;
		}

		public virtual short get_TrackKind()
		{
			return TrackKind;
		}

		public virtual void set_TrackKind(short value)
		{
			TrackKind = value;
		}

		public virtual short get_Margin()
		{
			return Margin;
		}

		public virtual void set_Margin(short value)
		{
			Margin = value;
		}

		public virtual int get_Depth()
		{
			return depth;
		}

		public virtual void set_Depth(int value)
		{
			depth = value;
		}

		public virtual void set_IsEnabled(bool value)
		{
			isEnabled = value;
		}

		public virtual LayoutStatistics get_Result()
		{
			return result;
		}

		/// <summary>
		/// Accepts every graph; no precondition is checked.
		/// </summary>
		public override bool CanApplyLayout(LayoutGraph graph)
		{
			return true;
		}

		public override void ApplyLayout(LayoutGraph graph)
		{
			OrthogonalLayouter layouter = new OrthogonalLayouter();
			layouter.SetSpacing(gap);
			// The factories run again on every ApplyLayout, so each run gets new stage objects,
			// and a null from a factory is handed on unchanged.
			IBoundary edgeRouter = CreateTrack();
			IStateReader representationRouter = CreateShape();
			CompactionPhase compactionPhase = CreateOptions();
			compactionPhase.PreserveOrder = isEnabled;
			// This reads through the virtual get_Gap, while SetSpacing above uses the field, so an
			// override of get_Gap changes only the compaction index.
			compactionPhase.SetIndex(get_Gap());
			// These read the fields directly, so overriding get_Spacing, get_Margin or get_Depth
			// does not change what the compaction phase receives.
			compactionPhase.PreferredWedge = Spacing;
			compactionPhase.CompactorKind = Margin;
			compactionPhase.MinimumGap = depth;
			layouter.SetEdgeRouter(edgeRouter);
			layouter.SetRepresentationRouter(representationRouter);
			layouter.SetPortAssigner(compactionPhase);
			layouter.Apply(graph);
			result = layouter.GetStatistics();
		}

		protected virtual IBoundary CreateTrack()
		{
			switch (get_TrackKind())
			{
			default:
				return null;
			case 0:
			{
				PlanarEmbedder2 embedder = new PlanarEmbedder2();
				embedder.SetUseBiconnected(true);
				embedder.SetAllowRandomization(true);
				embedder.SetRerouteEdges(true);
				// Only the rerouting variants, 0 and 2, set the iteration count; 1 and 3 leave it
				// at the embedder's default.
				embedder.SetRerouteIterations(-1);
				return embedder;
			}
			case 1:
			{
				PlanarEmbedder2 embedder = new PlanarEmbedder2();
				embedder.SetUseBiconnected(true);
				embedder.SetAllowRandomization(true);
				embedder.SetRerouteEdges(false);
				return embedder;
			}
			case 2:
			{
				PlanarEmbedder2 embedder = new PlanarEmbedder2();
				embedder.SetUseBiconnected(true);
				embedder.SetAllowRandomization(false);
				embedder.SetRerouteEdges(true);
				embedder.SetRerouteIterations(-1);
				return embedder;
			}
			case 3:
			{
				PlanarEmbedder2 embedder = new PlanarEmbedder2();
				embedder.SetUseBiconnected(true);
				embedder.SetAllowRandomization(false);
				embedder.SetRerouteEdges(false);
				return embedder;
			}
			case 4:
			{
				Planarizer2 planarizer = new Planarizer2();
				return planarizer;
			}
			}
		}

		protected virtual IStateReader CreateShape()
		{
			switch (get_ShapeKind())
			{
			default:
				return null;
			case 0:
			{
				OrthogonalFlowRouter router = new OrthogonalFlowRouter();
				router.Solver = new MinCostFlowSolver2();
				return router;
			}
			case 1:
			{
				OrthogonalFlowRouter router = new OrthogonalFlowRouter();
				router.Solver = new global::MinCostFlowSolver();
				return router;
			}
			}
		}

		/// <summary>
		/// Returns a new default CompactionPhase on each call; ApplyLayout then overwrites five of
		/// its properties.
		/// </summary>
		protected virtual CompactionPhase CreateOptions()
		{
			return new CompactionPhase();
		}
	}
}
