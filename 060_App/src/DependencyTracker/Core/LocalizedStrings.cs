/*
 * Looks up UI text in the assembly's embedded LocalizedStrings resources. A missing key comes back
 * as the key in brackets, for example "Error.Caption" becomes "[Error.Caption]", so callers never
 * receive null.
 */
using System.Reflection;
using System.Resources;

namespace DependencyTracker.Core
{
	internal class LocalizedStrings
	{
		static LocalizedStrings()
		{
			LocalizedStrings.resourceManager = new ResourceManager("DependencyTracker.Core.LocalizedStrings", Assembly.GetExecutingAssembly());
		}

		public static string GetText(string key)
		{
			string @string = LocalizedStrings.resourceManager.GetString(key);
			if (@string == null)
			{
				@string = string.Format("[{0}]", key);
			}
			return @string;
		}

		private static readonly ResourceManager resourceManager;
	}
}
