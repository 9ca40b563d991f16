/*
 * Adapts a ResourceManager to IHelpSource. The resource is returned only when it exists and is of
 * type T; anything else gives the default.
 */
using System.Resources;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public class ResourceHelpSource : IHelpSource
    {
        private readonly ResourceManager m_ResourceManager;

        public ResourceHelpSource(ResourceManager resourceManager)
        {
            m_ResourceManager = resourceManager;
        }

        public T GetObject<T>(string id)
        {
            try
            {
                var obj = m_ResourceManager.GetObject(id);

                // A resource of another type yields the default instead of an invalid cast.
                // Exceptions from the lookup are swallowed below.
                if (obj != null && obj is T)
                {
                    return (T)obj;
                }
            }
            catch
            {
            }

            return default(T);
        }
    }
}
