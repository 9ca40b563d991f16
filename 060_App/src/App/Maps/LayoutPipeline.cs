/*
 * Runs a list of layout stages as a chain that ends in a core step. Every Apply or TryApply first
 * rewires the chain, setting each stage's CoreLayouter to the next stage and the last stage's to
 * the core step, then starts the first stage, so stages added between runs take effect on the next
 * run. Prepended stages come first in the chain; appended ones sit just before the core step.
 */
namespace App.Maps
{
	using GraphLayout;
	using Collections;

	internal class LayoutPipeline : ILayoutStep
	{
		private IObjectList stages;
		private ILayoutStep coreStep;

		public LayoutPipeline(ICoreLayouterHolder stage, ILayoutStep coreLayouter)
		{
			stages = new ObjectList();
			PrependStage(stage);
			coreStep = coreLayouter;
		}

		public virtual void PrependStage(ICoreLayouterHolder stage)
		{
			stages.Add(0, stage);
		}

		public virtual IObjectList LayoutStages
		{
			get { return stages; }
		}

		public virtual void AppendStage(ICoreLayouterHolder stage)
		{
			stages.Add(stage);
		}

		/// <summary>
		/// Example: stages [A, B] make A delegate to B and B to the core step; the result is A's
		/// TryApply result.
		/// </summary>
		public virtual bool TryApply(LayoutGraph graph)
		{
			int num = 0;
			while (num < stages.Count - 1)
			{
				GetStage(num).CoreLayouter = GetStage(num + 1);
				num++;
			}
			GetStage(stages.Count - 1).CoreLayouter = coreStep;
			return GetStage(0).TryApply(graph);
		}

		public virtual void Apply(LayoutGraph graph)
		{
			int num = 0;
			while (num < stages.Count - 1)
			{
				GetStage(num).CoreLayouter = GetStage(num + 1);
				num++;
			}
			GetStage(stages.Count - 1).CoreLayouter = coreStep;
			
			GetStage(0).Apply(graph);
		}

		private ICoreLayouterHolder GetStage(int index)
		{
			return (ICoreLayouterHolder)stages.GetElementAt(index);
		}
	}
}
