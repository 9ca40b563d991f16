namespace GraphLayout
{
	/// <summary>
	/// The iterative layouter's settings for fixed groups: fixed groups must end where they were, so
	/// the stages that move the core layout's result as a whole, the component arrangement and the
	/// orientation turn, are switched off. Written from its caller (FixedGroupStage); the class was
	/// in no file.
	/// </summary>
	internal class LayoutSettings : GroupNodeAnimatorBase
	{
		public override void Initialize(IterativeLayouter layouter)
		{
			base.Initialize(layouter);
			layouter.ComponentLayouterEnabled = false;
			layouter.OrientationLayouterEnabled = false;
		}
	}
}
