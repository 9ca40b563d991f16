/*
 * Holds a static key object whose value is a fixed string.
 */
namespace GraphLayout
{
	internal static class MementoKeys
	{
		public static readonly object MementoKey;

		static MementoKeys()
		{
			MementoKey = "y.layout.hierarchic.incremental.SequenceConstraintFactory.SEQUENCE_CONSTRAINTS_MEMENTO_DPKEY";
		}
	}
}
