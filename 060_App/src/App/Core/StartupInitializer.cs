using SharedLogger = ZalriLio.Shared.Utils.Logging.Logger;
using SharedLogLevel = ZalriLio.Shared.Utils.Logging.LogLevel;

namespace App.Core
{
	/// <summary>
	/// Written for this build from its one caller, AppHost.Main, which runs it while the splash
	/// screen is up, before the usage helper, the settings and any server connection; no file held
	/// it. It sets the suite's shared logging (022's Logger) to the product's name and the default
	/// levels, so what the engine and the server connections log is tagged with the program.
	/// </summary>
	internal static class StartupInitializer
	{
		public static void InstallDefaultServerLoggingInEnvironmentData()
		{
			SharedLogger.Initialize(AppHost.ProductNameAndMajorVersion, SharedLogLevel.Default);
		}
	}
}
