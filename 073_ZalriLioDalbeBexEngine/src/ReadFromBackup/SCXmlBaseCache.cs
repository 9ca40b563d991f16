/*
 * Base class for the caches that rebuild XML schema components from a backup. It holds the
 * SCXmlSchemaCollectionQueryer, and its shared code maps built-in namespace ids to prefixes. It
 * also reads component rows into SCXmlComponent objects, first the requested components and then
 * the system components they reference. Subclasses supply the qualification defaults, the prefix
 * lookup and the tracking of locally defined names and used namespaces.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal abstract class SCXmlBaseCache
    {
        protected readonly SCXmlSchemaCollectionQueryer m_Queryer;
        internal SCXmlSchemaCollectionQueryer Queryer { get { return m_Queryer; } }

        internal abstract bool AttributeDefaultQualified { get; set; }
        internal abstract bool ElementDefaultQualified { get; set; }

        internal string GetDependentNamespace(int componentId)
        {
            return m_Queryer.GetDependentNamespace(componentId);
        }
        internal abstract string GetNamespacePrefix(int schema, int namespaceid);
        internal abstract bool IsLocalDefined(string s);
        internal abstract void AddLocalDefined(string s);
        internal abstract void AddUsedNamespace(int schemaId, int namespaceId, bool attribute);

        internal SCXmlBaseCache(SCXmlSchemaCollectionQueryer queryer)
        {
            m_Queryer = queryer;
        }

        /// <summary>
        /// Ids 1, 2 and 3 map to fixed prefixes. Any other id gives an empty string, so
        /// GetNamespaceName returns just ":" for it.
        /// </summary>
        protected static string GetNamespaceNameEx(int namespaceID)
        {
            switch (namespaceID) {
                case 1:
                    return "xsd";
                case 2:
                    return "sqlt";
                case 3:
                    return "xml";
                default:
                    return "";
            }
        }
        internal static string GetNamespaceName(int namespaceID)
        {
            return GetNamespaceNameEx(namespaceID) + ":";
        }

        /// <summary>
        /// Reads every remaining row of the reader. CreateComponent returns null for an
        /// unrecognised symbol_space, and that null is still added to the list.
        /// </summary>
        protected IList<SCXmlComponent> GetComponents(DatabaseHelperResultSet reader)
        {
            var retValue = new List<SCXmlComponent>(10);
            while (reader.Read())
            {
                retValue.Add(SCXmlComponent.CreateComponent(reader, this));
            }
            return retValue;
        }

        /// <summary>
        /// The requested components come first, followed by the system components they reference.
        /// The second reader may be null, in which case only the requested components are returned.
        /// Each reader is closed after it has been drained.
        /// </summary>
        internal IList<SCXmlComponent> GetComponents(int schemaId, int namespaceId, IList<int> componentIds)
        {
            DatabaseHelperResultSet reader = m_Queryer.ReadComponents(componentIds);
            IList<SCXmlComponent> retValue = GetComponents(reader);
            reader.Close();
            DatabaseHelperResultSet rdr = m_Queryer.ReadSystemComponentsReferenced(schemaId, namespaceId, componentIds);
            if (rdr != null)
            {
                IList<SCXmlComponent> tempList = GetComponents(rdr);
                rdr.Close();
                if (tempList.Count > 0)
                {
                    foreach (SCXmlComponent comp in tempList)
                    {
                        retValue.Add(comp);
                    }
                }
            }
            return retValue;
        }
    }
}
