/*
 * Chains several help sources into one. GetObject walks them in list order and returns the first
 * value that is not the type's default, so the order of the list decides precedence.
 */
using System.Collections.Generic;
using System.Resources;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public class HelpSourceManager : IHelpSource
    {
        private readonly IList<IHelpSource> m_HelpSources;

        public void AddHelpSource(ResourceManager manager)
        {
            AddHelpSource(new ResourceHelpSource(manager));
        }

        public void AddHelpSource(IHelpSource source)
        {
            // Inserting at the front means the most recently added source is consulted first.
            // Sources passed to the constructor keep the order in which they were given.
            m_HelpSources.Insert(0, source);
        }

        public HelpSourceManager(params IHelpSource[] objectSources)
        {
            m_HelpSources = new List<IHelpSource>(objectSources);
        }

        public T GetObject<T>(string id)
        {
            foreach (var objectSource in m_HelpSources)
            {
                var source = objectSource.GetObject<T>(id);
                // Comparing against the default also treats 0 or false from value-type lookups as
                // missing, so the search moves on to the next source.
                if (!Equals(source, default(T)))
                    return source;
            }
            return default(T);
        }
    }
}
