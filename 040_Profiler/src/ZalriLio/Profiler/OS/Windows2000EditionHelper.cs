/*
 * Turns a Windows 2000 edition into display text by using the enum member's name as a resource
 * key.
 */
using System.Resources;
using log4net;
using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.OS
{
	public static class Windows2000EditionHelper
	{
		private static readonly ILog Log = LogService.GetLogger("ZalriLio.Profiler.OS.Windows2000EditionHelper");

		public static string ToString(Windows2000Edition edition)
		{
			try
			{
				return Windows2000EditionHelperStrings.ResourceManager.GetString(edition.ToString());
			}
			catch (MissingManifestResourceException e)
			{
				if (Log.IsWarnEnabled)
				{
					Log.Warn("Random Windows 2000 edition specified: " + edition, e);
				}
				// When the resource manifest is missing, a warning naming the edition is logged if
				// enabled, and the Unknown resource text is returned instead.
				return Windows2000EditionHelperStrings.Unknown;
			}
		}
	}
}
