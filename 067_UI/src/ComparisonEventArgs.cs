/*
 * Carries one LogEntryExtract as event data; Extract returns the entry passed to the constructor.
 */
using System;
using ZalriLio.LogRescue.Engine;

internal class ComparisonEventArgs : EventArgs
{
	private LogEntryExtract m_entry;

	public ComparisonEventArgs(LogEntryExtract extract)
	{
		m_entry = extract;
	}
	public LogEntryExtract Extract
	{
		get
		{
			return m_entry;
		}
	}
}
