using System;

namespace GraphLayout
{
	/// <summary>
	/// The base of the iterative layouter's stages (cool-down options, grouped-node animation, node
	/// grid, fixed groups): IterativeLayouter.AddStage visits a stage once, and the stage installs its
	/// hooks and settings in Initialize. Written from its subclasses and IterativeLayouter (the class
	/// was in no file).
	/// </summary>
	internal abstract class GroupNodeAnimatorBase : IVisitor
	{
		public void Visit(IterativeLayouter layouter)
		{
			Initialize(layouter);
		}

		public virtual void Initialize(IterativeLayouter layouter)
		{
		}

		/// <summary>
		/// Adds a stage of the given type to the layouter unless it holds one already.
		/// </summary>
		protected void RequireFeature(IterativeLayouter layouter, Type featureType)
		{
			foreach (object stage in layouter.Stages)
			{
				if (featureType.IsInstanceOfType(stage))
				{
					return;
				}
			}
			layouter.AddStage((IVisitor)Activator.CreateInstance(featureType));
		}
	}
}
