using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.SQLToolsUI
{
	/// <summary>
	/// Provides ComponentLoggers for various parts of the application
	/// </summary>
	public static class Logger
	{
		private static ComponentLogger _uiLogger;

		/// <summary>
		/// Logging object for UI-related logging
		/// </summary>
		public static ComponentLogger UI
		{
			get
			{
				if (_uiLogger == null)
				{
					// The logger is created lazily and the check is not synchronized, so two
					// threads could each create one. The name is the product name followed by "
					// UI".
					_uiLogger = Shared.Utils.Logging.Logger.GetComponentLogger(
						string.Format("{0} UI", ApplicationConfiguration.ProductName));
				}

				return _uiLogger;
			}
		}
	}
}
