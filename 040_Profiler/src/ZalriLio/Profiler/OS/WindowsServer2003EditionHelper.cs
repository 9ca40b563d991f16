using System.Resources;
using log4net;
using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.OS
{
	/// <summary>
	/// Helpers related to Windows Server 2003 editions.
	/// </summary>
	public static class WindowsServer2003EditionHelper
	{
		private static readonly ILog Log = LogService.GetLogger("ZalriLio.Profiler.OS.WindowsServer2003EditionHelper");

		/// <summary>
		/// Returns a string representation of <paramref name="edition"/>, or a string describing the problem
		/// constructing said representation.
		/// </summary>
		/// <param name="edition">The edition of Windows Server 2003 to return a string representation of.</param>
		public static string ToString(WindowsServer2003Edition edition)
		{
			try
			{
				// The enum member name is the resource key; a key with no entry makes GetString
				// return null rather than throw.
				return WindowsServer2003EditionHelperStrings.ResourceManager.GetString(edition.ToString());
			}
			catch (MissingManifestResourceException e)
			{
				// Only a missing resource set lands here; it is logged as a warning and answered
				// with a fallback string instead of an exception.
				if (Log.IsWarnEnabled)
				{
					Log.Warn("Random Windows 2003 edition specified: " + edition, e);
				}
				return WindowsServer2003EditionHelperStrings.Unknown;
			}
		}
	}
}
