/*
 * Builds embedded PNG resource names from a short name and fetches them from ResourceImages; for
 * example "server" becomes the Images namespace prefix plus "server.png". It also shows error
 * message boxes with the localized "Error.Caption" title.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DependencyTracker.Core
{
	internal class UiHelper
	{
		public static Image GetImage(string name)
		{
			string resourceName = string.Format("ZalriLio.SQLTools.UI.MyComparisonProjects.Images.{0}.png", name);
			return ResourceImages.Current.GetImage(resourceName);
		}

		public static void ShowError(string message)
		{
			MessageBox.Show(message, LocalizedStrings.GetText("Error.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}
}
