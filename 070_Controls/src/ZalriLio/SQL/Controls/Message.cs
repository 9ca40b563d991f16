namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// The progress texts ProgressDialogWrapper starts with (in no file; 069's Resources names the
	/// same keys). Written for this build, plainly.
	/// </summary>
	internal static class Message
	{
		public const string MSG_PRODUCTUNKNOWN = "Unknown product";
		public const string MSG_PROGRESSTITLE = "Progress";
		public const string MSG_PROGRESSCANCELLED = "The operation was cancelled.";
		public const string MSG_PROGRESSCOMPLETE = "The operation is complete.";
		public const string MSG_PROGRESSCANCELLING = "Cancelling...";
	}
}
