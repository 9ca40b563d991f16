/*
 * Runs two layout stages in order. Apply lets the inherited CoreLayouter, if set, process the
 * graph, then runs a group-aware composite layouter. That composite's own core step is the
 * ILayoutStep given to the constructor, which is a new ShuffleLayouter by default.
 */
using Ranking;
using App.Maps;
namespace App.Layout
{
	internal class GroupedCoreLayouter : LayoutStageBase
	{
		public GroupedCoreLayouter() : this(new ShuffleLayouter())
		{

		}

		public GroupedCoreLayouter(ILayoutStep core)
		{
			compositeLayouter = new GroupLayouting.CompositeLayouter();
			ShuffleLayouter = core;
		}

		public override bool TryApply(LayoutGraph graph)
		{
			return graph != null && ((this.CoreLayouter == null || this.CoreLayouter.TryApply(graph)) && this.ShuffleLayouter != null);
		}

		public override void Apply(LayoutGraph graph)
		{
			ILayoutStep coreLayouter = this.CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.Apply(graph);
			}
			this.compositeLayouter.Apply(graph);
		}

		public virtual IRanker GroupBoundsCalculator
		{
			get
			{
				return this.compositeLayouter.GroupBoundsCalculator;
			}
			set
			{
				this.compositeLayouter.GroupBoundsCalculator = value;
			}
		}

		/// <summary>
		/// Has no field of its own: it reads and writes the composite's CoreLayouter.
		/// </summary>
		public virtual ILayoutStep ShuffleLayouter
		{
			get
			{
				return this.compositeLayouter.CoreLayouter;
			}
			set
			{
				this.compositeLayouter.CoreLayouter = value;
			}
		}

		private GroupLayouting.CompositeLayouter compositeLayouter;
	}
}
