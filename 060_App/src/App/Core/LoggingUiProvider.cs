using ZalriLio.Shared.Controls.LoggingSystemMenu;

namespace App.Core;

/// <summary>
/// Reports no file logger; the folder and file name stay null because the constructor sets nothing.
/// </summary>
internal class LoggingUiProvider : ILoggingUIInterface
{
    private readonly string logFolder;

    private readonly string logFileName;

    private LoggingUiLevel loggingUiLevel;

    string ILoggingUIInterface.LogFolder => logFolder;

    string ILoggingUIInterface.LogFileName => logFileName;

    bool ILoggingUIInterface.HasFileLogger => false;

    LoggingUiLevel ILoggingUIInterface.LoggingUiLevel => loggingUiLevel;

    /// <summary>
    /// Nothing shown calls this, so the level keeps its default value.
    /// </summary>
    private void SetLoggingUiLevel(LoggingUiLevel value)
    {
        loggingUiLevel = value;
    }

    public LoggingUiProvider(string productNameAndMajorVersion)
    {
    }
}
