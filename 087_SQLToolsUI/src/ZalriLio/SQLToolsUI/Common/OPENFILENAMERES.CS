using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace ZalriLio.SQLToolsUI.Common
{
	[DebuggerNonUserCodeAttribute(), GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class OpenFileNameRes
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;
		internal OpenFileNameRes()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((object.ReferenceEquals(resourceMan, null)))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLToolsUI.Common.OpenFileNameRes", typeof(OpenFileNameRes).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		internal static string BadFilename
		{
			get
			{
				return ResourceManager.GetString("BadFilename", resourceCulture);
			}
		}

		internal static string Choose
		{
			get
			{
				return ResourceManager.GetString("Choose", resourceCulture);
			}
		}

		internal static string CouldNotCreateFolder
		{
			get
			{
				return ResourceManager.GetString("CouldNotCreateFolder", resourceCulture);
			}
		}

		internal static string DefaultTitle
		{
			get
			{
				return ResourceManager.GetString("DefaultTitle", resourceCulture);
			}
		}

		internal static string FilesNotAllowed
		{
			get
			{
				return ResourceManager.GetString("FilesNotAllowed", resourceCulture);
			}
		}

		internal static string FolderIsVirtual
		{
			get
			{
				return ResourceManager.GetString("FolderIsVirtual", resourceCulture);
			}
		}

		internal static string FolderIsVirtualOpen
		{
			get
			{
				return ResourceManager.GetString("FolderIsVirtualOpen", resourceCulture);
			}
		}

		internal static string FolderNotEmpty
		{
			get
			{
				return ResourceManager.GetString("FolderNotEmpty", resourceCulture);
			}
		}

		internal static string FolderNotFound
		{
			get
			{
				return ResourceManager.GetString("FolderNotFound", resourceCulture);
			}
		}

		internal static string NewFolder
		{
			get
			{
				return ResourceManager.GetString("NewFolder", resourceCulture);
			}
		}

		internal static string Open
		{
			get
			{
				return ResourceManager.GetString("Open", resourceCulture);
			}
		}

		internal static string Overwrite
		{
			get
			{
				return ResourceManager.GetString("Overwrite", resourceCulture);
			}
		}

		internal static string OverwriteConfirmation
		{
			get
			{
				return ResourceManager.GetString("OverwriteConfirmation", resourceCulture);
			}
		}

		internal static string OverwriteFileConfirmation
		{
			get
			{
				return ResourceManager.GetString("OverwriteFileConfirmation", resourceCulture);
			}
		}

		internal static string PleaseSupplyFolderName
		{
			get
			{
				return ResourceManager.GetString("PleaseSupplyFolderName", resourceCulture);
			}
		}

		internal static string Save
		{
			get
			{
				return ResourceManager.GetString("Save", resourceCulture);
			}
		}

		internal static string UnauthorizedAccess
		{
			get
			{
				return ResourceManager.GetString("UnauthorizedAccess", resourceCulture);
			}
		}
	}
}
