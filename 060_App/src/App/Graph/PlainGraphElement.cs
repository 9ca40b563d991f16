/*
 * A group node type that adds nothing to GroupNodeBase beyond its constructor.
 */
namespace App.Graph
{
	internal class PlainGraphElement : GroupNodeBase
	{
		public PlainGraphElement()
		{
		}
	}
}
