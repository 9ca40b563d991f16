/*
 * Carries the kind of change and the affected results item to ResultsChanged handlers; the item is
 * null when the whole collection is cleared.
 */
using System;
using ZalriLio.Profiler.Engine;

internal sealed class ResultsEventArgs : EventArgs 
{
	readonly IProfilerResults results;
	readonly ResultsChangeKind resultsModifiedEvent;

	public ResultsEventArgs(ResultsChangeKind resultsModifiedEvent, IProfilerResults results)
	{
		this.resultsModifiedEvent = resultsModifiedEvent;
		this.results = results;
	}

	public ResultsChangeKind ChangeKind 
	{
		get
		{
			return resultsModifiedEvent;
		}
	}

	public IProfilerResults Results 
	{
		get
		{
			return results;
		}
	}
}
