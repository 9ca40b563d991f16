using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace ImageResources
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[DebuggerNonUserCode]
	internal class ImageResourceAccessor
	{
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal ImageResourceAccessor()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
                if (ImageResourceAccessor.resourceMan == null) {
                    ImageResourceAccessor.resourceMan = new System.Resources.ResourceManager("ns17.Class139", typeof (ImageResourceAccessor).Assembly);
                }
                return ImageResourceAccessor.resourceMan;
            }
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
		{
			get => ImageResourceAccessor.resourceCulture;

            set => ImageResourceAccessor.resourceCulture = value;
        }

		internal static System.Drawing.Bitmap custom_importance_bars
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("custom_importance_bars", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static byte[] EncryptedAsposeWordsLicence
		{
			get
			{
				return (byte[])ImageResourceAccessor.ResourceManager.GetObject("EncryptedAsposeWordsLicence", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap Help24
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("Help24", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap ic_content_copy_16
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("ic_content_copy_16", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap ic_print_16
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("ic_print_16", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_clear_cross
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_clear_cross", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_database_save
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_database_save", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_document
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_document", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_folder_open
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_folder_open", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_help_circle
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_help_circle", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_plus
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_plus", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_refresh
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_refresh", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap icon_16_save
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("icon_16_save", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_checkbox
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_checkbox", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_checkbox_invert
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_checkbox_invert", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_checkbox_nodes
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_checkbox_nodes", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_checkbox_none
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_checkbox_none", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_column_names
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_column_names", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_document_exchange
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_document_exchange", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_hand
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_hand", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_hide
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_hide", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_link
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_link", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_maximize
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_maximize", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_show
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_show", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_zoom_in
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_zoom_in", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_zoom_out
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_zoom_out", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap metro_zoom_selection
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("metro_zoom_selection", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap PdfLogo
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("PdfLogo", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Icon product
		{
			get
			{
				return (System.Drawing.Icon)ImageResourceAccessor.ResourceManager.GetObject("product", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap SplashScreen
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("SplashScreen", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap sql_dependency_tracker___black
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("sql_dependency_tracker___black", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap ZoomIn_Small
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("ZoomIn_Small", ImageResourceAccessor.resourceCulture);
			}
		}

		internal static System.Drawing.Bitmap ZoomOut_Small
		{
			get
			{
				return (System.Drawing.Bitmap)ImageResourceAccessor.ResourceManager.GetObject("ZoomOut_Small", ImageResourceAccessor.resourceCulture);
			}
		}
	}
}
