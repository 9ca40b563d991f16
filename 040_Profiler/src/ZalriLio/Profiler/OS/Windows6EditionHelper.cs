using System.Resources;
using log4net;
using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.OS
{
	/// <summary>
	/// Helpers related to Windows 6 editions.
	/// </summary>
	public static class Windows6EditionHelper
	{
		private static readonly ILog Log = LogService.GetLogger("ZalriLio.Profiler.OS.Windows6EditionHelper");

		/// <summary>
		/// Returns a string representation of <paramref name="edition"/>, or a string describing the problem
		/// constructing said representation.
		/// </summary>
		/// <param name="edition">The edition of Windows 6 to return a string representation of.</param>
		public static string ToString(Windows6Edition edition)
		{
			try
			{
				// The enum member name is the resource key; a key with no entry makes GetString
				// return null rather than throw.
				return Windows6EditionHelperStrings.ResourceManager.GetString(edition.ToString());
			}
			catch (MissingManifestResourceException e)
			{
				// Only a missing resource set lands here; the caller still gets a readable
				// fallback string.
				if (Log.IsWarnEnabled)
				{
					Log.Warn("Random Windows 6 edition specified: " + edition, e);
				}
				return Windows6EditionHelperStrings.Undefined;
			}
		}
	}
}
