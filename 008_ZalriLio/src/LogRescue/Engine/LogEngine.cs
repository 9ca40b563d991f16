using ZalriLio.BackupReader;

namespace ZalriLio.LogRescue.Engine
{
	public partial class LogEngine
	{
		internal static readonly int TRANSACTION_SECTOR_SIZE = 65536;

		public static void DebugLog(string text)
		{
			// Goes straight to the file log; no format arguments are passed, so braces in text are
			// doubled to keep them literal in the format string.
			Logger.WriteLine(text.Replace("{", "{{").Replace("}", "}}"));
		}
	}
}
