/*
 * Base for a stage that wraps one inner layout step held in CoreLayouter. LayoutCore runs the
 * inner step, and CanLayoutCore tests it. With no inner step set, LayoutCore does nothing and
 * CanLayoutCore returns true.
 */
namespace App.Maps
{
	internal abstract class LayoutStageBase : ICoreLayouterHolder
	{
		private ILayoutStep coreLayouter;

		public LayoutStageBase()
			: this((ILayoutStep)null)
		{
		}

		public LayoutStageBase(ILayoutStep core)
		{
			coreLayouter = core;
		}

		public abstract bool TryApply(LayoutGraph graph);

		public abstract void Apply(LayoutGraph graph);

		public virtual ILayoutStep CoreLayouter
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				coreLayouter = value;
			}
		}

		protected internal virtual void LayoutCore(LayoutGraph graph)
		{
			if (coreLayouter != null)
			{
				coreLayouter.Apply(graph);
			}
		}

		protected virtual bool CanLayoutCore(LayoutGraph graph)
		{
			if (coreLayouter != null)
			{
				return coreLayouter.TryApply(graph);
			}
			return true;
		}
	}
}
