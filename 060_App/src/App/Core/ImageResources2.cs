using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace App.Core
{
	/// <summary>
	/// The program's images by name (AppHost.Images): the toolbar and control images
	/// (Controls["Save"]), the list images (ImageList["Server_Small"]) and the picture shown for a
	/// missing one. Written for this build from its callers; the original class is in no file.
	/// An image is read from the assembly's resource "ZalriLio.DependencyViewer.UI.Images.
	/// {table}.{name}.png"; none ships with this build, so each name gets a blank placeholder.
	/// </summary>
	internal class ImageResources2
	{
		private ImageResources2(Assembly assembly)
		{
			Controls = new ImageTable(assembly, "Controls");
			ImageList = new ImageTable(assembly, "ImageList");
			Missing = Controls["Missing"];
		}

		public static ImageResources2 FromAssembly(Assembly assembly)
		{
			return new ImageResources2(assembly);
		}

		public ImageTable Controls { get; private set; }

		public ImageTable ImageList { get; private set; }

		public Image Missing { get; private set; }

		/// <summary>One folder of images, each read once and kept.</summary>
		internal class ImageTable
		{
			private readonly Assembly assembly;

			private readonly string prefix;

			private readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

			public ImageTable(Assembly assembly, string table)
			{
				this.assembly = assembly;
				prefix = "ZalriLio.DependencyViewer.UI.Images." + table + ".";
			}

			public Image this[string name]
			{
				get
				{
					lock (images)
					{
						Image image;
						if (!images.TryGetValue(name, out image))
						{
							image = Load(name);
							images.Add(name, image);
						}
						return image;
					}
				}
			}

			private Image Load(string name)
			{
				return LoadResource(assembly, prefix + name + ".png");
			}

			/// <summary>
			/// The embedded image of that name, or a blank placeholder when there is none (also ResourceLoader's).
			/// </summary>
			internal static Image LoadResource(Assembly assembly, string resourceName)
			{
				Stream stream = assembly.GetManifestResourceStream(resourceName);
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
}
