using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// This class creates a representation of an SCXmlNode
    /// It has a parent controlled, a children list and a component which it constructs from a database reader.
    /// </summary>
    internal sealed class SCXmlNode
    {
        internal readonly SCXmlComponent m_Component;
        internal readonly List<SCXmlNode> m_ChildList;
        internal SCXmlNode m_Parent;

        /// <summary>
        /// This is the constructor for the SCXmlNode
        /// </summary>
        /// <param name="parent">This is the parent of the SCXmlNode</param>
        /// <param name="component">This is the backing component retrieved from the database reader</param>
        internal SCXmlNode(SCXmlNode parent, SCXmlComponent component)
        {
            m_Parent = parent;
            m_Component = component;
            m_ChildList = new List<SCXmlNode>();
        }

        /// <summary>
        /// The clone gets its own copy of the component but shares the very same child list object,
        /// so adding, inserting or sorting on either node changes the other's children.
        /// </summary>
        private SCXmlNode(SCXmlNode n)
        {
            m_Parent = n.m_Parent;
            m_Component = n.m_Component == null ? null : n.m_Component.Clone();
            m_ChildList = n.m_ChildList;
        }

        /// <summary>
        /// The number of children of the SCXmlNode
        /// </summary>
        internal int NumberChildren
        {
            // Only counts children whose component id is above 0xFFFF, or that are references to
            // anything other than an SCXmlComponentType. Other children stay in the list but are
            // left out of this count, so it can be smaller than the list length.
            get { return m_ChildList.Count(n => n.Component.ComponentId > 0xFFFF || (n.Component.ReferenceComponent && n.Component.GetType() != typeof(SCXmlComponentType))); }
        }

        /// <summary>
        /// A function to add the given SCXmlNode to the front of the child list.
        /// </summary>
        internal void AddChildAtFront(SCXmlNode scXmlNode)
        {
            // Inserting at index 0 shifts every existing index by one, which changes what the
            // indexer returns.
            m_ChildList.Insert(0, scXmlNode);
        }

        /// <summary>
        /// A function to add the given SCXmlNode to the end of the child list.
        /// </summary>
        internal void AddChild(SCXmlNode scXmlNode)
        {
            m_ChildList.Add(scXmlNode);
        }

        internal SCXmlComponent Component
        {
            get { return m_Component; }
        }

        internal SCXmlNode this[int index]
        {
            get { return m_ChildList[index]; }
        }

        /// <summary>
        /// Static function that returns the clone of the given node.
        /// </summary>
        /// <param name="n">The node you wish to clone</param>
        /// <returns>The clone of the given node.</returns>
        internal static SCXmlNode CloneNode(SCXmlNode n)
        {
            return new SCXmlNode(n);
        }

        /// <summary>
        /// Write the current SCXmlNode and all it's children to the given SCXmlWriter.
        /// </summary>
        /// <param name="writer">The SCXmlWriter to write the current SCXmlNode to.</param>
        internal void Write(SCXmlWriter writer)
        {
            var writeInformation = new SCWriteInformation(writer, this);
            writeInformation.Write();
        }

        /// <summary>
        /// The sort order comes from the comparer alone. With recursive set, every descendant is
        /// sorted too. Because clones share a list, a clone's children are sorted as well.
        /// </summary>
        internal void SortChildren(IComparer<SCXmlNode> c, bool recursive)
        {
            m_ChildList.Sort(c);

            if (recursive)
            {
                foreach (SCXmlNode n in m_ChildList)
                {
                    n.SortChildren(c, recursive);
                }
            }
        }
    }
}
