/*
 * Gives fixed, neutral answers for system-level schema components and caches the list of system
 * components. Its overrides report no local definitions, an empty namespace prefix and unqualified
 * defaults, and they ignore every write. One instance is created per SCXmlSchemaCollectionSet and
 * shared by all of that set's collection caches.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System.Collections.Generic;
    
    internal sealed class SCXmlSchemaCollectionSystemCache : SCXmlBaseCache
    {
        private IList<SCXmlComponent> m_SystemComponents;

        internal SCXmlSchemaCollectionSystemCache(SCXmlSchemaCollectionQueryer queryer)
            : base(queryer)
        { }

        internal override bool IsLocalDefined(string s)
        {
            return false;
        }

        internal override string GetNamespacePrefix(int schema, int namespaceid)
        {
            return "";
        }

        internal override void AddUsedNamespace(int schemaId, int namespaceId, bool attribute)
        { }

        internal override void AddLocalDefined(string s)
        { }

        internal override bool AttributeDefaultQualified
        {
            get { return false; }
            // The setter discards the value, so the getter keeps returning false.
            set { }
        }

        internal override bool ElementDefaultQualified
        {
            get { return false; }
            set { }
        }

        internal IList<SCXmlComponent> SystemComponentsCache
        {
            get
            {
                // The list is queried on first access only. The result set is closed in finally
                // even if GetComponents throws; in that case the field stays null, so the next
                // access queries again.
                if (m_SystemComponents == null)
                {
                    DatabaseHelperResultSet sysComponents = m_Queryer.ReadSystemComponents();
                    try
                    {
                        m_SystemComponents = GetComponents(sysComponents);
                    }
                    finally
                    {
                        sysComponents.Close();
                    }
                }

                return m_SystemComponents;
            }
        }
    }
}
