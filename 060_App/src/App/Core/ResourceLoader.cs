using System.Drawing;
using System.IO;
using System.Reflection;

namespace App.Core
{
	/// <summary>
	/// Reads images embedded in an assembly under ZalriLio.DependencyViewer.UI.{folder}.{table}.{name} (name holds the extension),
	/// as ImageResources2 does. An image that isn't there is a blank placeholder.
	/// </summary>
	internal class ResourceLoader
	{
		private readonly Assembly assembly;

		private ResourceLoader(Assembly assembly)
		{
			this.assembly = assembly;
		}

		public static ResourceLoader ForAssembly(Assembly assembly)
		{
			return new ResourceLoader(assembly);
		}

		public Image GetImage(string folder, string table, string name)
		{
			Stream stream = assembly.GetManifestResourceStream("ZalriLio.DependencyViewer.UI." + folder + "." + table + "." + name);
			if (stream == null)
			{
				return new Bitmap(16, 16);
			}
			using (stream)
			{
				return new Bitmap(Image.FromStream(stream));
			}
		}
	}
}
