/*
 * Base for one layout pass, which a subclass performs on a layout context.
 */
namespace Animation
{
	internal abstract class LayoutStep : IUpdateSink
	{
		protected LayoutStep()
		{
		}

		public abstract void Apply(LayoutContext context);
	}
}
