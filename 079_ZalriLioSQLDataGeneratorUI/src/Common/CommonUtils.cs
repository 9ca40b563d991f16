using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
	internal class CommonUtils
	{
		public static string CopyrightText
		{
			get
			{
				AssemblyCopyrightAttribute assemblyCopyrightAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0] as AssemblyCopyrightAttribute;
				if (assemblyCopyrightAttribute == null)
				{
					return string.Empty;
				}
				return assemblyCopyrightAttribute.Copyright;
			}
		}

		public static string AssemblyTitle
		{
			get
			{
				AssemblyTitleAttribute assemblyTitleAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0] as AssemblyTitleAttribute;
				if (assemblyTitleAttribute == null)
				{
					return string.Empty;
				}
				return assemblyTitleAttribute.Title;
			}
		}

		public static Version AssemblyVersion
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version;
			}
		}

		public static string AssemblyProduct
		{
			get
			{
				AssemblyProductAttribute assemblyProductAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0] as AssemblyProductAttribute;
				if (assemblyProductAttribute == null)
				{
					return string.Empty;
				}
				return assemblyProductAttribute.Product;
			}
		}

		public static Image GetImage(string name)
		{
			// Builds the manifest resource name from the assembly name, so "Save" becomes
			// "<AssemblyName>.Images.Save.png". The cache throws if no such resource exists.
			return ImageCache.Current.Lookup(string.Format("{0}.Images.{1}.png", Assembly.GetExecutingAssembly().GetName().Name, (name)));
		}

		internal static void ShowErrorMessageBox(string message, string product)
		{
			// MessageBoxIcon.Hand shows the standard error icon.
			MessageBox.Show(message, product, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}
}
