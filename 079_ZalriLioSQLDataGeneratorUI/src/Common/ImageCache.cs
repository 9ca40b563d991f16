using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
	/// <summary>
	/// One cache per source assembly. Loaded images are shared by every caller and nothing here
	/// removes them.
	/// </summary>
	internal class ImageCache
	{
		/// <summary>
		/// Get an image cache for a particular source (the default one is the UI assembly)
		/// </summary>
		public static ImageCache Current
		{
			get
			{
				return GetImageCache(Assembly.GetExecutingAssembly());
			}
		}

		/// <summary>
		/// Convenience indexer - get an image from the cache
		/// </summary>
		public Image this[string resourceName]
		{
			get
			{
				// Locking serializes the check-then-load, so each resource name is decoded at most
				// once per cache.
				lock (this)
				{
					Image image = (Image)m_Images[resourceName];
					// Hashtable returns null for a missing key, so null means "not cached yet".
					if (image == null)
					{
						System.IO.Stream resourceStream = m_Source.GetManifestResourceStream(resourceName);
						if (resourceStream != null)
						{
							// Image.FromStream needs its stream to stay open for the image's
							// lifetime, so the stream is not disposed here.
							image = Image.FromStream(resourceStream);
							m_Images[resourceName] = image;
						}
					}

					// Failed loads are not cached, so a missing resource is retried and throws on
					// every request.
					if (image == null)
					{
						throw new NullReferenceException(string.Format("The requested resource image {0} could not be loaded from assembly {1}", resourceName, m_Source.FullName));
					}

					return image;
				}
			}
		}

		/// <summary>
		/// Get an image cache for a particular source
		/// </summary>
		/// <param name="source">The source of the image cache, generally the assembly where the cache is being used</param>
		/// <returns>An independant cache for the source assembly</returns>
		public static ImageCache GetImageCache(Assembly source)
		{
			// The type lock guards both the lazy creation of the map and the per-assembly insert.
			lock (typeof(ImageCache))
			{
				// Make sure the cache of caches has been initialized
				if (s_Caches == null)
				{
					s_Caches = new Hashtable();
				}

				// Try to find a cache for this source
				ImageCache imageCache = (ImageCache)s_Caches[source];

				// If there isn't one, create one ... 
				if (imageCache == null)
				{
					imageCache = new ImageCache(source);
					s_Caches[source] = imageCache;
				}

				// ... and return it
				return imageCache;
			}
		}

		/// <summary>
		/// Convenience method - get an image from the cache
		/// </summary>
		public Image Lookup(string resourceName)
		{
			return this[resourceName];
		}

		//List of image caches keyed on source assembly
		static IDictionary s_Caches;

		readonly IDictionary m_Images;
		readonly System.Reflection.Assembly m_Source;

		//Prevent anyone else from making a new image cache (use the factory GetImageCache)
		protected ImageCache(System.Reflection.Assembly source)
		{
			m_Source = source;
			m_Images = new Hashtable();
		}
	}
}
