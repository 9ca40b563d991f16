using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using App.Resources;

namespace AppSupport
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class ResourceStrings
	{
		private static ResourceManager resourceManager;

		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(ResourceStrings.resourceManager, null))
				{
					ResourceManager manager = new ResourceManager(StringTable2.ReadTextAt7526Len24(), typeof(ResourceStrings).Assembly);
					ResourceStrings.resourceManager = manager;
				}
				return ResourceStrings.resourceManager;
			}
		}

		internal static string GetLocalizedText()
		{
			return ResourceManager.GetString(StringTable2.ReadTextAt7138Len36(), ResourceStrings.resourceCulture);
		}

		internal ResourceStrings()
		{
		}
	}
}
