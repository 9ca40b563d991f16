using System.Drawing;
using System.Reflection;

namespace App.Core
{
	/// <summary>
	/// Reads images embedded in an assembly under ZalriLio.DependencyViewer.UI.{folder}.{table}.{name} (name holds the extension),
	/// through ImageResources2's loader. An image that isn't there is a blank placeholder.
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
			return ImageResources2.ImageTable.LoadResource(assembly, "ZalriLio.DependencyViewer.UI." + folder + "." + table + "." + name);
		}
	}
}
