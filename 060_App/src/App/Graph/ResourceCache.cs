/*
 * Loads images embedded as manifest resources of an assembly and caches them by resource name,
 * with one cache per assembly held in a static table. Both lookups take a lock, so concurrent
 * callers share a single cache and a single copy of each image.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace App.Graph
{
	internal class ResourceCache
	{
		private static IDictionary instances;

		private readonly IDictionary images;

		private readonly Assembly assembly;

		public Image this[string resourceName]
		{
			get
			{
				lock (this)
				{
					Image image = (Image)images[resourceName];
					if (image == null)
					{
						Stream manifestResourceStream = assembly.GetManifestResourceStream(resourceName);
						// A resource that is missing yields null and is not cached, so later calls
						// look it up again.
						if (manifestResourceStream != null)
						{
							// The decoded image is copied into a new Bitmap and disposed, so the
							// cached copy does not depend on the resource stream staying open.
							using (Image loaded = Image.FromStream(manifestResourceStream))
								image = new Bitmap(loaded);
							try
							{
								manifestResourceStream.Close();
							}
							catch
							{
							}
							images[resourceName] = image;
						}
					}
					return image;
				}
			}
		}

		protected ResourceCache(Assembly source)
		{
			assembly = source;
			images = new Hashtable();
		}

		public static ResourceCache GetInstance(Assembly source)
		{
			lock (typeof(ResourceCache))
			{
				if (instances == null)
				{
					instances = new Hashtable();
				}
				ResourceCache cache = (ResourceCache)instances[source];
				if (cache == null)
				{
					cache = new ResourceCache(source);
					instances[source] = cache;
				}
				return cache;
			}
		}
	}
}
