/*
 * Loads images from an assembly's manifest resources and keeps them for reuse, with one cache per
 * assembly. GetImageCache hands out the cache for an assembly from a shared static table. The
 * protected constructor leaves that method as the only way in for outside code. The indexer, also
 * reached through Lookup, reads a resource once and hands the same Image to every later caller.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace ZalriLio.Shared.Controls.UI
{
    public class ImageCache
    {
        /// <summary>
        /// Created lazily, keyed by Assembly; it is only touched under the type lock.
        /// </summary>
        private static IDictionary s_Caches;
        private readonly Assembly m_Source;
        private readonly IDictionary m_Images;

        public Image Lookup(string resourceName)
        {
            return this[resourceName];
        }

        public static ImageCache GetImageCache(Assembly source)
        {
            // The lock covers both the lazy creation and the check-then-add, so two threads cannot
            // build two caches for one assembly.
            lock (typeof(ImageCache))
            {
                if (s_Caches == null)
                {
                    s_Caches = new Hashtable();
                }

                ImageCache result = (ImageCache)s_Caches[source];
                if (result == null)
                {
                    result = new ImageCache(source);
                    s_Caches[source] = result;
                }
                return result;
            }
        }

        protected ImageCache(Assembly source)
        {
            m_Source = source;
            m_Images = new Hashtable();
        }

        public Image this[string resourceName]
        {
            get
            {
                // Serialises loads per cache, so a resource is not read twice by racing callers.
                lock (this)
                {
                    var result = (Image)m_Images[resourceName];
                    if (result == null)
                    {
                        // Returns null when no resource has that exact name.
                        Stream stream = m_Source.GetManifestResourceStream(resourceName);
                        if (stream != null)
                        {
                            result = Image.FromStream(stream);
                            m_Images[resourceName] = result;
                        }
                    }
                    // Failed loads are not stored, so each retry reads the manifest again and
                    // throws again.
                    if (result == null)
                    {
                        throw new NullReferenceException(string.Format("The requested resource image {0} could not be loaded from assembly {1}", resourceName, m_Source.FullName));
                    }
                    return result;
                }
            }
        }
    }
}
