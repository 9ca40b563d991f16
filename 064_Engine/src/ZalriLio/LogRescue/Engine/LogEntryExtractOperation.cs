namespace ZalriLio.LogRescue.Engine
{
	public partial class LogEntryExtract
	{
		/// <summary>
		/// The kind of change the entry makes, as the engine classified it when it read the entry.
		/// </summary>
		[System.Runtime.InteropServices.FieldOffset(88)]
		internal SimpleOperation OperationValue ;

		public SimpleOperation Operation
		{
			get
			{
				return OperationValue;
			}
		}

		/// <summary>
		/// Keeps the log record's operation code in the low byte of the flags, where
		/// <see cref="GetOperation"/> reads it.
		/// </summary>
		internal void SetOperation(LogEntries.LogEntry.LogOperation operation)
		{
			flags = (flags & 0xFFFFFF00u) | (byte)operation;
		}
	}
}
