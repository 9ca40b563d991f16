/*
 * Base for parsed log records. This constructor copies the header struct into Header and leaves
 * data and offset unread.
 */
using System.Collections;

namespace ZalriLio.LogRescue.Engine.LogEntries
{
	public partial class LogEntry
	{
		internal static Hashtable Cache;

		internal LogRecordHeader2 Header;

		internal LogEntry(ref LogRecordHeader2 logEntryHeader, byte[] data, ushort offset)
		{
			Header = logEntryHeader;
		}

		internal LogRecordHeader2 GetHeader()
		{
			return Header;
		}
	}
}
