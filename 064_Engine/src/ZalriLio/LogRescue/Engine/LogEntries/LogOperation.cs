namespace ZalriLio.LogRescue.Engine.LogEntries
{
	public partial class LogEntry
	{
		/// <summary>
		/// The operation code byte of a log record, as the record header and the extract's flags
		/// hold it.
		/// </summary>
		internal enum LogOperation : byte
		{
		}
	}
}
