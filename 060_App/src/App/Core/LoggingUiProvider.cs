/*
 * Supplies the logging menu with a log folder, a file name and a level. It reports that no file
 * logger exists and keeps the level the menu chooses in memory.
 */
using ZalriLio.Shared.Controls.LoggingSystemMenu;

namespace App.Core;

internal class LoggingUiProvider : ILoggingUIInterface
{
    private readonly string logFolder;

    private readonly string logFileName;

    /// <summary>
    /// Holds the enum's default value until UpdateLogLevels is called.
    /// </summary>
    private LoggingUiLevel loggingUiLevel;

    string ILoggingUIInterface.LogFolder => logFolder;

    string ILoggingUIInterface.LogFileName => logFileName;

    bool ILoggingUIInterface.HasFileLogger => false;

    LoggingUiLevel ILoggingUIInterface.LoggingUiLevel => loggingUiLevel;

    /// <summary>
    /// The logging menu's choice of level (ILoggingUIInterface.UpdateLogLevels).
    /// </summary>
    void ILoggingUIInterface.UpdateLogLevels(LoggingUiLevel value)
    {
        loggingUiLevel = value;
    }

    public LoggingUiProvider(string productNameAndMajorVersion)
    {
    }
}
