/*
 * Loads images from an assembly's embedded resources and caches them, with one cache per assembly
 * held in a static dictionary. The indexer loads a name on first request and stores the result.
 * Names joined with '+' are built by drawing the later images centred over a copy of the first.
 * Each part goes through the indexer, so the parts are cached too. Current is the cache for this
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    internal class ImageCache
    {
	    public static ImageCache Current => GetImageCache(Assembly.GetExecutingAssembly());

	    public Image Lookup(string resourceName) {
		    return this[resourceName];
	    }
        public static ImageCache GetImageCache(Assembly source)
        {
            lock (s_Caches)
            {
                // Creation happens under the dictionary lock, so concurrent callers for one
                // assembly get the same instance.
                if (!s_Caches.TryGetValue(source, out var imageCache))
                {
                    imageCache = new ImageCache(source);
                    s_Caches[source] = imageCache;
                }
                return imageCache;
            }
        }

        protected ImageCache(Assembly source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            _source = source;
            _images = new Dictionary<string, Image>();
        }

        private Image ComposeImages(string[] resourceNames)
        {
            if (resourceNames == null) throw new ArgumentNullException(nameof(resourceNames));
            if (resourceNames.Length == 0) throw new ArgumentOutOfRangeException(nameof(resourceNames));

            // The first resource is copied into a new Bitmap, so drawing the overlays leaves the
            // cached base image unchanged.
            var image = new Bitmap(this[resourceNames[0]]);
            using (var graphics = Graphics.FromImage(image))
            {
                var imageRect = new Rectangle(new Point(), image.Size);
                for (var resourceIndex = 1; resourceIndex < resourceNames.Length; resourceIndex++)
                {
                    var overlayImage = this[resourceNames[resourceIndex]];
                    // Each overlay keeps its own size and is centred within the base image.
                    graphics.DrawImage(overlayImage, DrawingUtils.CentredRectangle(imageRect, overlayImage.Size));
                }
            }
            return image;
        }

        private Image LoadImage(string resourceName)
        {
            if (resourceName == null) throw new ArgumentNullException(nameof(resourceName));
            if (resourceName.IndexOf('+') >= 0)
                return ComposeImages(resourceName.Split('+'));
            var stream = _source.GetManifestResourceStream(resourceName);
            // A missing resource gives null, which the indexer turns into an exception.
            if (stream == null)
                return null;
            // The image keeps reading its stream for its whole life, so it gets its own in-memory
            // copy and the resource stream can be closed.
            var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            memoryStream.Position = 0;
            var image = Image.FromStream(memoryStream);
            try
            {
                // Errors while closing the resource stream are ignored, since the image already
                // holds its data in the memory copy.
                stream.Close();
            }
            catch
            {
            }
            return image;
        }

        public Image this[string resourceName]
        {
            get
            {
                if (resourceName == null) throw new ArgumentNullException(nameof(resourceName));
                // The lock is per cache and re-entrant, which lets ComposeImages call back into
                // this indexer on the same thread. A null load result is stored too, so a missing
                // name is loaded once and every later request throws again.
                lock (this)
                {
                    if (!_images.TryGetValue(resourceName, out Image image))
                    {
                        image = LoadImage(resourceName);
                        _images[resourceName] = image;
                    }
                    if (image == null)
                        throw new NullReferenceException(
                            $"The requested resource image {resourceName} could not be loaded from assembly {_source.FullName}");
                    return image;
                }
            }
        }

        private static readonly Dictionary<Assembly, ImageCache> s_Caches = new Dictionary<Assembly, ImageCache>();

        private readonly Assembly _source;

        private readonly Dictionary<string, Image> _images;
    }
}
