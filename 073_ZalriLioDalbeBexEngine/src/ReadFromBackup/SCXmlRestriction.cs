/*
 * Wraps a schema component used as a restriction and works out the type name to write for it. The
 * constructor registers the component's schema and namespace with the shared cache.
 * RestrictionClass then builds the name from the component id, its qualification and the cache's
 * prefix lookup.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// This class creates a representation of the SCXmlRestriction
    /// </summary>
    internal sealed class SCXmlRestriction
    {
        private readonly SCXmlComponent m_Component;
        private readonly SCXmlBaseCache m_Cache;

        /// <summary>
        /// Constructor for the SCXmlRestriction
        /// </summary>
        /// <param name="component">A component containing the information regarding the restriction.</param>
        /// <param name="cache">cache containing the restriction and component.</param>
        internal SCXmlRestriction(SCXmlComponent component, SCXmlBaseCache cache)
        {
            m_Component = component;
            m_Cache = cache;
            // The namespace is recorded as soon as the restriction is created, even if
            // RestrictionClass is never called.
            m_Cache.AddUsedNamespace(component.ComponentSchema, component.NamespaceId, false);
        }

        internal SCXmlComponent Component
        {
            get { return m_Component; }
        }

        internal string RestrictionClass()
		{
            string typeName;
            // Ids below 65536 take the static namespace name joined directly to the component
            // name, and no separator is added at this point.
            if (Component.ComponentId < 65536)
                typeName = SCXmlBaseCache.GetNamespaceName(m_Component.NamespaceId) + Component.Name;
            else
            {
                // A prefix is only tried for qualified names the cache reports as locally defined.
                // Every other higher id yields the bare name.
                if (m_Component.IsQualified && m_Cache.IsLocalDefined(Component.Name))
                {
                    string localPrefix = m_Cache.GetNamespacePrefix(Component.ComponentSchema, Component.NamespaceId);
                    if (!string.IsNullOrEmpty(localPrefix))
                    {
                        int i;
                        // Only the text after the first colon is kept. For example, prefix "a:b"
                        // with name "T" gives "b:T". A prefix without a colon falls back to the
                        // bare name.
                        if ((i = localPrefix.IndexOf(':')) != -1)
                        {
                            typeName = localPrefix.Substring(i + 1) + @":" + Component.Name;
                            return typeName;
                        }
                    }
                    typeName = Component.Name;
                }
                else
                    typeName = Component.Name;
            }
            return typeName;
        }
    }
}
