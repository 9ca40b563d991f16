/*
 * Carries the writer and node through one rendering pass: the node's component is written once
 * before its children and once after, with ChildrenRendered telling the two calls apart.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCWriteInformation
    {
        private readonly SCXmlWriter m_Writer;
        private readonly SCXmlNode m_Node;

        internal SCXmlWriter Writer
        {
            get
            {
                return m_Writer;
            }
        }

        internal SCWriteInformation(SCXmlWriter writer, SCXmlNode node)
        {
            m_Writer = writer;
            m_Node = node;
        }

        internal int NumberChildren { get; set; }
        internal bool ChildrenRendered { get; set; }

        /// <summary>
        /// A null node writes nothing. NumberChildren is copied from the node before the first
        /// Write call. Children are written with the same writer between the two component calls,
        /// so a component can open its XML on the first call and close it on the second.
        /// </summary>
        internal void Write()
        {
            if (m_Node != null)
            {
                ChildrenRendered = false;
                NumberChildren = m_Node.NumberChildren;
                if (m_Node.m_Component != null)
                    m_Node.m_Component.Write(this);
                foreach (SCXmlNode n in m_Node.m_ChildList)
                    n.Write(Writer);
                ChildrenRendered = true;
                if (m_Node.m_Component != null)
                    m_Node.m_Component.Write(this);
            }
        }
    }
}
