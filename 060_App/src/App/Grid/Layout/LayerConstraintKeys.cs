/*
 * Provides one shared, read-only key object, assigned once when the class is first used.
 */
namespace App.Grid.Layout
{
	internal static class LayerConstraintKeys
	{
		public static readonly object MementoKey;

		static LayerConstraintKeys()
		{
			MementoKey = "y.layout.hierarchic.incremental.LayerConstraintFactory.LAYER_CONSTRAINTS_MEMENTO_DPKEY";
		}
	}
}
