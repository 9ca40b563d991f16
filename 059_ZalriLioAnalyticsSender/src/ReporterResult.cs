/*
 * Holds the immutable outcome of one send: whether it succeeded, plus an accompanying message.
 */
namespace ZalriLio.Analytics.Sender
{
	public class ReporterResult
	{
		public bool Success { get; private set; }
		public string Message { get; private set; }

		public ReporterResult(bool success, string message)
		{
			Success = success;
			Message = message;
		}
	}
}
