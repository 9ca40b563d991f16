/*
 * Loads images embedded as manifest resources, keeping one shared instance per assembly and one
 * image cache per instance. ForAssembly creates or returns the instance for an assembly under a
 * lock on the type. The indexer then looks up a name in that instance's cache, loading and storing
 * the image on first use under a lock on the instance.
 */
using System.Collections;
using System.Reflection;
using System.Drawing;

namespace DependencyTracker.Core
{
    internal class ResourceImages
    {
        private static IDictionary instances;
        private readonly IDictionary cache;
        private readonly Assembly sourceAssembly;

        protected ResourceImages(Assembly source)
        {
            sourceAssembly = source;
            cache = new Hashtable();
        }

        /// <summary>
        /// Assembly.GetExecutingAssembly is the assembly that contains this class.
        /// </summary>
        public static ResourceImages Current => ForAssembly(Assembly.GetExecutingAssembly());

        public Image this[string name]
        {
            get
            {
                lock (this)
                {
                    var image = (Image)cache[name];

                    if (image == null)
                    {
                        var manifestResourceStream = sourceAssembly.GetManifestResourceStream(name);

                        if (manifestResourceStream != null)
                        {
                            // GDI+ ties an image loaded from a stream to that stream. Copying it
                            // into a new Bitmap lets the first image be disposed and the stream
                            // closed while the cached copy stays usable.
                            using (var loaded = Image.FromStream(manifestResourceStream))
                                image = new Bitmap(loaded);

                            try
                            {
                                manifestResourceStream.Close();
                            }
                            catch
                            {
                            }

                            cache[name] = image;
                        }
                    }

                    // A missing resource is not cached, so each later request for that name tries
                    // to load it again and throws again.
                    if (image == null)
                        throw new System.NullReferenceException(
                            $"The requested resource image {name} could not be loaded from assembly {sourceAssembly.FullName}");

                    return image;
                }
            }
        }

        public static ResourceImages ForAssembly(Assembly assembly)
        {
            lock (typeof(ResourceImages))
            {
                if (instances == null) instances = new Hashtable();

                var images = (ResourceImages)instances[assembly];

                if (images == null)
                {
                    images = new ResourceImages(assembly);
                    instances[assembly] = images;
                }

                return images;
            }
        }

        public Image GetImage(string name)
        {
            return this[name];
        }
    }
}
