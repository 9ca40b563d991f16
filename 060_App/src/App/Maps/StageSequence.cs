/*
 * A layout stage that chains its own list of stages and ends the chain in its inherited
 * CoreLayouter. Apply rewires the chain on every call, as LayoutPipeline does, then runs the first
 * stage; TryApply returns true without looking at the graph or the stages.
 */
namespace App.Maps
{
	using GraphLayout;
	using Collections;

	internal class StageSequence : LayoutStageBase
	{
		private IObjectList stages;
	
		public StageSequence() : base()
		{
			stages = new ObjectList();
		}

		/// <summary>
		/// The outer stage comes first in the list, so it runs first and delegates to the inner
		/// stage.
		/// </summary>
		public StageSequence(ICoreLayouterHolder outerStage, ICoreLayouterHolder innerStage) : this()
		{
			stages.Add(outerStage);
			stages.Add(innerStage);
		}

		public virtual void PrependStage(ICoreLayouterHolder stage)
		{
			stages.Add(0, stage);
		}

		public virtual Collections.IObjectList LayoutStages
		{
			get
			{
				return stages;
			}
		}

		public virtual void AppendStage(ICoreLayouterHolder stage)
		{
			stages.Add(stage);
		}

		public override bool TryApply(LayoutGraph graph)
		{
			return true;
		}

		public override void Apply(LayoutGraph graph)
		{
			int num = 0;
			while (num < stages.Count - 1)
			{
				GetStage(num).CoreLayouter = GetStage(num + 1);
				num++;
			}
			GetStage(stages.Count - 1).CoreLayouter = CoreLayouter;
			GetStage(0).Apply(graph);
		}

		private ICoreLayouterHolder GetStage(int index)
		{
			return (ICoreLayouterHolder) stages.GetElementAt(index);
		}
	}
}
