/*
 * Logging settings a UI can read, plus UpdateLogLevels to push a chosen level back; None is the
 * enum's default value.
 */
namespace ZalriLio.Shared.Controls.LoggingSystemMenu
{
    public enum LoggingUiLevel
    {
        None,
        Verbose,
        Warning,
        Error
    }

    public interface ILoggingUIInterface
	{
		string LogFolder { get; }
		string LogFileName { get; }
		bool HasFileLogger { get; }
        LoggingUiLevel LoggingUiLevel { get; }

        void UpdateLogLevels(LoggingUiLevel level);
	}
}
