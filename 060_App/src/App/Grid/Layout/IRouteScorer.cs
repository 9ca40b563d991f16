/*
 * Evaluates an item in five ways: general, as source, as target, as node or as edge; every method
 * takes and returns object.
 */
namespace App.Grid.Layout
{
	internal interface IRouteScorer
	{
		object Evaluate(object item);
		object EvaluateSource(object item);
		object EvaluateTarget(object item);
		object EvaluateNode(object item);
		object EvaluateEdge(object item);
	}
}
