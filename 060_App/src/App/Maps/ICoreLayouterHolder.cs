/*
 * A layout step that holds another ILayoutStep as its settable core layouter.
 */
namespace App.Maps
{
	internal interface ICoreLayouterHolder : ILayoutStep
	{
		ILayoutStep CoreLayouter
		{
			get; set;
		}
	}
}
