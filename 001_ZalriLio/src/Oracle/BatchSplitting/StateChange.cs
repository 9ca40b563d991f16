/*
 * Names the kinds of state change: none, entering, entering an inner context, exiting, or an
 * internal change.
 */
namespace ZalriLio.Oracle.BatchSplitting
{
	enum StateChange
	{
		None,
		Entered,
		EnteredInnerContext,
		Exited,
		InternalChange
	}
}
