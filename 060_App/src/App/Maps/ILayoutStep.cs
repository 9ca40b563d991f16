/*
 * A layout step applied to a LayoutGraph: TryApply returns a bool, while Apply returns nothing.
 */
namespace App.Maps
{
	internal interface ILayoutStep
	{
		bool TryApply(LayoutGraph graph);
		void Apply(LayoutGraph graph);
	}
}
