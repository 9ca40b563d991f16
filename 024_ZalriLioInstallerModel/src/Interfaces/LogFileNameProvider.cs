/*
 * Copies the log file name from the command-line parameters once; the setter may replace it.
 */
namespace ZalriLio.Installer.Model.Interfaces
{
	public class LogFileNameProvider : ILogFileNameProvider
	{
		public string LogFileName { get; set; }

		public LogFileNameProvider(ICommandLineParameters commandLineParameters)
		{
			LogFileName = commandLineParameters.LogFileName;
		}
	}
}
