namespace App.Grid.Layout
{
	/// <summary>
	/// The hierarchic layouter. Only the hint that layering and sequencing read for each node is
	/// written so far.
	/// </summary>
	internal class HierarchicLayouter
	{
		/// <summary>
		/// How a node is to be inserted when the layout runs incrementally; Default leaves it to
		/// the layout.
		/// </summary>
		internal sealed class IncrementalHint2
		{
			public static readonly IncrementalHint2 Default = new IncrementalHint2();

			private IncrementalHint2()
			{
			}
		}
	}
}
