/*
 * Holds the facets in the order AddFacet receives them, and Write renders each facet in that same
 * order through SCXmlFacet.Write.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCXmlFacetSet : List<SCXmlFacet>
    {
        private readonly int m_FacetId;

        internal SCXmlFacetSet(int facetId)
        {
            m_FacetId = facetId;
        }

        internal void AddFacet(SCXmlFacet facet)
        {
            Add(facet);
        }

        internal void Write(SCWriteInformation writeInformation)
        {
            foreach (SCXmlFacet f in this)
                f.Write(writeInformation);
        }
    }
}
