/*
 * A selection type that adds nothing to SelectionBase beyond its constructor.
 */
namespace App.Graph
{
	internal class SimpleGraphCollection : SelectionBase
	{
		public SimpleGraphCollection()
		{
		}
	}
}
