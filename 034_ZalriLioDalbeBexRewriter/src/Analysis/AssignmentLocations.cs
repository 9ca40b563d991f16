/*
 * Keeps, for one name, the list of syntax elements where it is assigned, plus a link to an earlier
 * record. Copies get their own list but share that link, so adding to a copy leaves the original
 * unchanged. Usages hands out the live list.
 */
using System.Collections.Generic;
using ASTParserNS = ZalriLio.DalbeBex.ASTParser;
using ASTNS = ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    public sealed class AssignmentLocations
    {
        public readonly string m_Name;
        public List<ASTNS.Element> m_WhereAssigned = new List<ASTNS.Element>();
        public AssignmentLocations m_PreviousLocations;

        public AssignmentLocations(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// A null source leaves the name, list link and earlier record at their defaults, so the
        /// name is null and the list is empty.
        /// </summary>
        public AssignmentLocations(AssignmentLocations old)
        {
            if (old != null)
            {
                m_Name = old.m_Name;
                m_WhereAssigned = new List<ASTNS.Element>(old.m_WhereAssigned);
                m_PreviousLocations = old.m_PreviousLocations;
            }
        }

        /// <summary>
        /// Elements are appended as they are, so an element already present appears twice.
        /// </summary>
        public void MergeWith(AssignmentLocations moreLocations)
        {
            if (moreLocations == null)
            {
                return;
            }
            m_WhereAssigned.AddRange(moreLocations.m_WhereAssigned);
        }

        public void ClearUsages()
        {
            // A new list replaces the old one, so a list obtained earlier through Usages keeps its
            // old elements.
            m_WhereAssigned = new List<ASTNS.Element>();
        }

        public System.Collections.Generic.ICollection<ASTNS.Element> Usages
        {
            get { return m_WhereAssigned; }
        }
    }
}
