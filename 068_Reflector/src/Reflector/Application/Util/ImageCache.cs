/*
 * Keeps one cache per assembly, created on first request under a static lock, so every caller
 * asking for the same assembly shares one instance. The indexer loads a named manifest resource as
 * an Image on first access, under a per-instance lock, and returns the same Image afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Reflector.Application.Util {
  /// <summary>
  /// Utility class for caching images within an assembly and associating them with a resource name.
  /// </summary>
  internal class ImageCache {
    private static readonly object s_Lock = new object();
    /// <summary>
    /// Built lazily inside GetImageCache while s_Lock is held.
    /// </summary>
    private static IDictionary<Assembly, ImageCache> s_Caches = null;

    public static ImageCache GetImageCache(Assembly source) {
      lock (s_Lock) {
        if (s_Caches == null) s_Caches = new Dictionary<Assembly, ImageCache>();

        ImageCache cache;
        if (!s_Caches.TryGetValue(source, out cache)) {
          cache = new ImageCache(source);
          s_Caches[source] = cache;
        }

        return cache;
      }
    }

    private Assembly m_Source;
    private IDictionary<string, Image> m_Images;
    /// <summary>
    /// Holds each resource stream by name, because an Image from Image.FromStream needs its stream
    /// to stay open for the image's lifetime.
    /// </summary>
    private IDictionary<string, Stream> m_StreamsThatIHaveToKeepHoldOfBecauseOfUnbelievablyStupidSupposedlyByDesignGDIBehaviourFFS;
    private readonly object m_Lock = new object();

    /// <summary>
    /// Protected, so instances come from GetImageCache, which guarantees one per assembly.
    /// </summary>
    protected ImageCache(Assembly source) {
      m_Source = source;
      m_Images = new Dictionary<string, Image>();
      m_StreamsThatIHaveToKeepHoldOfBecauseOfUnbelievablyStupidSupposedlyByDesignGDIBehaviourFFS = new Dictionary<string, Stream>();
    }

    public Image this[string resourceName] {
      get {
        lock (m_Lock) {
          Image img;
          if (!m_Images.TryGetValue(resourceName, out img)) {
            Stream stream = m_Source.GetManifestResourceStream(resourceName);
            // A missing resource returns null and caches nothing, so each later request repeats
            // the lookup.
            if (stream != null) {
              img = Image.FromStream(stream);
              m_Images[resourceName] = img;
              m_StreamsThatIHaveToKeepHoldOfBecauseOfUnbelievablyStupidSupposedlyByDesignGDIBehaviourFFS[resourceName] = stream;
            }
          }
          return img;
        }
      }
    }
  }
}
