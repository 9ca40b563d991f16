/*
 * Builds one DifferenceItem per Difference, in the collection's enumeration order, and keeps the
 * original Differences for callers that need the engine's collection.
 */
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.DalbeBex.Engine;

internal class DifferenceItemList : InnerList<DifferenceItem>
{
	#region Members

    private Differences _differences;
	#endregion
	#region Constructors

    public DifferenceItemList(Differences differences)
	{
		_differences = differences;

        foreach (Difference difference in differences)
            Add(new DifferenceItem(difference));
	}
	
	#endregion

	#region Public Methods

    /// <summary>
    /// Gets the original compare differences
    /// </summary>
    public Differences CompareDifferences
    {
        get { return _differences; }
    }

	#endregion
}
