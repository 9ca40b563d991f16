/*
 * Reads a compound type element and keeps its subType children, in document order, as
 * SubTypeMetaDefinition objects reached by index. Child elements with any other name, and
 * non-element nodes, are skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZalriLio.Shared.Utils.CommandLine
{
    internal sealed class CompoundTypeMetaDefinition : AbstractMetaDefinition
    {
        private const String ELEMENT_SUBTYPE = "subType";
        
        private readonly IList<SubTypeMetaDefinition> m_SubTypes;

        internal CompoundTypeMetaDefinition(XmlElement compoundMetaDef) : base(compoundMetaDef) {
            m_SubTypes = new List<SubTypeMetaDefinition>();
            
            // An element with no child nodes at all fails here. One whose children hold fewer than
            // two subType elements fails at the count check below instead.
            if (!compoundMetaDef.HasChildNodes) {
                throw new CommandLineMetaDefinitionException(ArgDefinitionStrings.ERR_NOCHILDNODES);
            }
            
            foreach (XmlNode node in compoundMetaDef.ChildNodes) {
                XmlElement element = node as XmlElement;
                if (element != null) {
                    if (ELEMENT_SUBTYPE.Equals(node.Name)) {
                        m_SubTypes.Add(new SubTypeMetaDefinition(element));
                    }
                }
            }
            if (m_SubTypes.Count < 2) {
                throw new CommandLineMetaDefinitionException(ArgDefinitionStrings.ERR_NOSUBTYPES);
            }
        }

        public Int32 Count {
            get { return m_SubTypes.Count; }
        }

        public SubTypeMetaDefinition this[Int32 index] {
            get { return m_SubTypes[index]; }
        }      
    }
}
