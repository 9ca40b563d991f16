/*
 * Shared UI helpers: one shows an error message box with a single OK button and the product name
 * as its title, and one reports the executing assembly's version.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLTools.UI
{
	internal static class CommonUtils
	{
		#region Methods

		public static void ShowErrorMessageBox(string message, string product)
		{
			MessageBox.Show(message, product, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		#endregion Methods

		#region Properties

		public static Version AssemblyVersion
		{
			get
			{
				return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			}
		}

		#endregion Properties

	}
}
