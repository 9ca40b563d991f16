using System.Resources;
using log4net;
using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.OS
{
	/// <summary>
	/// Helpers related to Windows XP editions.
	/// </summary>
	public static class WindowsXPEditionHelper
	{
		private static readonly ILog Log = LogService.GetLogger("ZalriLio.Profiler.OS.WindowsXPEditionHelper");

		/// <summary>
		/// Returns a string representation of <paramref name="edition"/>, or a string describing the problem
		/// constructing said representation.
		/// </summary>
		/// <param name="edition">The edition of Windows XP to return a string representation of.</param>
		public static string ToString(WindowsXPEdition edition)
		{
			try
			{
				// The enum member name is the resource key; a key with no entry makes GetString
				// return null rather than throw.
				return WindowsXPEditionHelperStrings.ResourceManager.GetString(edition.ToString());
			}
			catch (MissingManifestResourceException e)
			{
				// Unlike the other helpers, this one falls back to the unknown-edition string when
				// the resource set is missing.
				if (Log.IsWarnEnabled)
				{
					Log.Warn("Random Windows XP edition specified: " + edition, e);
				}
				return WindowsXPEditionHelperStrings.UnknownEdition();
			}
		}
	}
}
