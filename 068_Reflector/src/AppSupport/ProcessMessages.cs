using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using App.Resources;

namespace AppSupport
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class ProcessMessages
	{
		private static ResourceManager resourceManager;

		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(ProcessMessages.resourceManager, null))
				{
					ResourceManager manager = new ResourceManager(StringTable2.ReadTextAt246086Len22(), typeof(ProcessMessages).Assembly);
					ProcessMessages.resourceManager = manager;
				}
				return ProcessMessages.resourceManager;
			}
		}

		internal ProcessMessages()
		{
		}

		internal static string GetFileNotFoundMessage()
		{
		    return ResourceManager.GetString(StringTable2.ReadTextAt245484Len78(), ProcessMessages.resourceCulture);
		}

		internal static string GetFileNotFoundNoNameMessage()
		{
		    return ResourceManager.GetString(StringTable2.ReadTextAt244246Len82(), ProcessMessages.resourceCulture);
		}

		internal static string GetInvalidOperationMessage()
		{
		    return ResourceManager.GetString(StringTable2.ReadTextAt242968Len58(), ProcessMessages.resourceCulture);
		}

		internal static string GetWin32ErrorMessage()
		{
		    return ResourceManager.GetString(StringTable2.ReadTextAt242302Len36(), ProcessMessages.resourceCulture);
		}
	}
}
