/*
 * Models one XML schema component read from a component row of a backup. A factory picks the
 * concrete subclass from the row's symbol_space letter, and a copy constructor plus CloneComponent
 * make copies that keep every field. ResolveName builds the qualified or prefixed name a component
 * is written under, using the owning cache for namespace prefixes and locally defined names.
 * Status bits and the scoping id drive IsMixed, IsRootElement and XmlPlacement, and Write is a
 * hook that the rendering pass calls before and after a node's children.
 */
using System;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal class SCXmlComponent
    {
        protected readonly int m_ComponentId;
        protected int m_Base;
        protected int m_Scoping;
        protected readonly int m_Schema;
        protected readonly bool m_Qualified;
        protected SCXmlRestriction m_Restriction ;
        protected SCXmlSchemaComponentPlacements m_XmlPlacement;
        protected readonly int m_Status;
        protected readonly int m_NamespaceId;
        protected readonly string m_Name = "";
        protected readonly string m_Defval = "";
        protected int m_PlacementId = 1;

        /// <summary>
        /// Letters read from the symbol_space column and matched in CreateComponent to choose the
        /// subclass.
        /// </summary>
        private const char ELEMENT = 'E';
        private const char MODEL_GROUP = 'M';
        private const char TYPE = 'T';
        private const char NONE = 'N';
        private const char ATTRIBUTE = 'A';
        private const char ATTRIBUTE_GROUP = 'G';

        /// <summary>
        /// Components with ids below 65536 always get a fixed prefix: namespace 1 with name "int"
        /// gives "xsd:int". Other components keep their plain name unless all of these hold:
        /// gotType is false, the component is qualified, and it is a reference or a locally defined
        /// name. An element is prefixed only when it is a reference. The text after the first colon
        /// of the cached prefix is used, so a prefix "a:b" gives "b:Name". A prefix with no colon
        /// leaves the name unprefixed.
        /// </summary>
        internal string ResolveName(bool gotType, SCXmlBaseCache cache)
        {
            string retValue;
            if (ComponentId < 65536)
            {
                retValue = SCXmlBaseCache.GetNamespaceName(NamespaceId) + Name;
            }
            else
            {
                retValue = Name;
                if (!gotType && m_Qualified && (ReferenceComponent || cache.IsLocalDefined(Name)))
                {
                    if (GetType() != typeof (SCXmlComponentElement) || ReferenceComponent)
                    {
                        string prefix = cache.GetNamespacePrefix(ComponentSchema, NamespaceId);
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            int backIndex;
                            if ((backIndex = prefix.IndexOf(':')) != -1)
                            {
                                retValue = prefix.Substring(backIndex + 1) + ":" + Name;
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Missing columns take the defaults given here: 0 for base, scoping and status, 1 for
        /// namespace and collection, and null for the name. defval is passed through
        /// SCXmlUtils.RemoveUnsafeChars.
        /// </summary>
        protected SCXmlComponent(DatabaseHelperResultSet reader)
        {
            m_ComponentId = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
            m_Base = DatabaseHelperResultSet.GetInt(reader, "base_xml_component_id", false, 0);
            m_Scoping = DatabaseHelperResultSet.GetInt(reader, "scoping_xml_component_id", false, 0);
            m_Name = DatabaseHelperResultSet.GetString(reader, "name", false, null);
            m_Qualified = DatabaseHelperResultSet.GetByte(reader, "is_qualified", false, 0) == 1;
            m_Status = DatabaseHelperResultSet.GetInt(reader, "status", false, 0);
            m_NamespaceId = DatabaseHelperResultSet.GetInt(reader, "xml_namespace_id", false, 1);
            m_Schema = DatabaseHelperResultSet.GetInt(reader, "xml_collection_id", false, 1);
            m_Defval = SCXmlUtils.RemoveUnsafeChars(DatabaseHelperResultSet.GetString(reader, "defval", false, null));

        }
        /// <summary>
        /// Copies every field. Restriction and XmlPlacement are object references, so the copy
        /// shares those objects with the source.
        /// </summary>
        protected SCXmlComponent(SCXmlComponent comp)
        {
            m_ComponentId = comp.m_ComponentId;
            m_Base = comp.m_Base;
            m_Scoping = comp.m_Scoping;
            m_Name = comp.m_Name;
            m_Restriction = comp.m_Restriction;
            m_Qualified = comp.m_Qualified;
            m_XmlPlacement = comp.m_XmlPlacement;
            m_NamespaceId = comp.m_NamespaceId;
            m_Status = comp.m_Status;
            Added = comp.Added;
            m_Schema = comp.m_Schema;
            m_Defval = comp.m_Defval;
            ReferenceComponent = comp.ReferenceComponent;
            KeepDuplicate = comp.KeepDuplicate;
            m_PlacementId = comp.m_PlacementId;
        }

        internal string GetNameRendering()
        {
            return ReferenceComponent ? "ref" : "name";
        }

        internal int PlacementId
        {
            get
            {
                return m_PlacementId;
            }
            set
            {
                m_PlacementId = value;
            }
        }

        internal bool KeepDuplicate { get; set; }

        internal int ComponentSchema
        {
            get
            {
                return m_Schema;
            }
        }

        internal int NamespaceId
        {
            get
            {
                return m_NamespaceId;
            }
        }

        protected internal bool ReferenceComponent { get; set; }
        internal bool Added { get; set; }

        /// <summary>
        /// Tests bit value 2 of the status read from the row: a status of 3 counts as mixed, while
        /// 1 or 4 does not.
        /// </summary>
        internal bool IsMixed
        {
            get
            {
                return (m_Status & 2) == 2;
            }
        }

        /// <summary>
        /// A scoping id of 0, the default when the column is missing, marks a top-level component.
        /// </summary>
        internal bool IsRootElement
        {
            get
            {
                return m_Scoping == 0;
            }
        }

        internal bool IsQualified
        {
            get
            {
                return m_Qualified;
            }
        }

        /// <summary>
        /// The getter returns null for root components even when a placement has been set, while
        /// the setter always stores the value.
        /// </summary>
        internal SCXmlSchemaComponentPlacements XmlPlacement
        {
            get
            {
                return m_Scoping == 0 ? null : m_XmlPlacement;
            }
            set
            {
                m_XmlPlacement = value;
            }
        }

        /// <summary>
        /// Builds a bare component from an id alone. Name and defval are empty strings, PlacementId
        /// is 1, and every other field keeps its default value.
        /// </summary>
        internal SCXmlComponent(int componentId)
        {
            m_ComponentId = componentId;
        }

        /// <summary>
        /// Tests the subclasses in the order written and copies through the first match. A plain
        /// SCXmlComponent, or any type not listed, gives null.
        /// </summary>
        internal static SCXmlComponent CloneComponent(SCXmlComponent component)
        {

            if (component is SCXmlComponentElement)
                return new SCXmlComponentElement((SCXmlComponentElement)component);

            if (component is SCXmlComponentModelGroup)
                return new SCXmlComponentModelGroup((SCXmlComponentModelGroup)component);

            if (component is SCXmlComponentType)
                return new SCXmlComponentType((SCXmlComponentType)component);

            if (component is SCXmlComponentNone)
                return new SCXmlComponentNone((SCXmlComponentNone)component);

            if (component is SCXmlComponentAttribute)
                return new SCXmlComponentAttribute((SCXmlComponentAttribute)component);

            if (component is SCXmlComponentAttributeGroup)
                return new SCXmlComponentAttributeGroup((SCXmlComponentAttributeGroup)component);

            return null;
        }

        /// <summary>
        /// symbol_space selects the subclass. Any other letter, including the '\0' default, returns
        /// null, and GetComponents adds that null to its list.
        /// </summary>
        internal static SCXmlComponent CreateComponent(DatabaseHelperResultSet reader, SCXmlBaseCache cache)
        {
            char schemaSymbol = DatabaseHelperResultSet.GetChar(reader, "symbol_space", true, '\0');

            switch (schemaSymbol)
            {
                case ELEMENT:
                    return new SCXmlComponentElement(reader, cache);
                case MODEL_GROUP:
                    return new SCXmlComponentModelGroup(reader, cache);
                case TYPE:
                    return new SCXmlComponentType(reader, cache);
                case NONE:
                    return new SCXmlComponentNone(reader, cache);
                case ATTRIBUTE:
                    return new SCXmlComponentAttribute(reader, cache);
                case ATTRIBUTE_GROUP:
                    return new SCXmlComponentAttributeGroup(reader, cache);
                default:
                    return null;
            }
        }

        internal string Name
        {
            get
            {
                return m_Name;
            }
        }

        internal int ComponentBase
        {
            get
            {
                return m_Base;
            }
        }

        internal int ComponentScoping
        {
            get
            {
                return m_Scoping;
            }
            set
            {
                m_Scoping = value;
            }
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        internal virtual SCXmlComponent Clone()
        {
            throw new NotSupportedException();
        }

        internal int ComponentId
        {
            get
            {
                return m_ComponentId;
            }
        }

        internal SCXmlRestriction Restriction
        {
            get
            {
                return m_Restriction;
            }
            set
            {
                m_Restriction = value;
            }
        }

        /// <summary>
        /// Does nothing by default. SCWriteInformation.Write calls it twice per node, before and
        /// after the children.
        /// </summary>
        internal virtual void Write(SCWriteInformation writeInformation)
        {

        }
    }
}
