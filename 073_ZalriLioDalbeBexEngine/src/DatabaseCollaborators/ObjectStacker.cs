/*
 * Records matched SQL object names as four-slot arrays, last part first and unquoted. Stored
 * matches are pushed at once. Only the first no-store match is kept aside, and it is pushed when
 * Stack is read.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Factory;

namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    internal sealed class ObjectStacker : ISqlObjectReceiver
    {
        private readonly Stack<string[]> m_ObjectStack = new Stack<string[]>();
        /// <summary>
        /// First no-store name since Stack was last read; null when none is pending.
        /// </summary>
        private string[] m_ObjectName;

        public void MatchedSqlObject(string[] objectName, int count)
        {
            string[] pushed = new string[4];
            for (int i = 0; i < 4 && i < count; i += 1)
            {
                if (objectName[count - i - 1] != null)
                    pushed[i] = ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(objectName[count - i - 1]);
            }
            m_ObjectStack.Push(pushed);
        }

        public void MatchedNoStoreSqlObject(string[] objectName, int numParts)
        {
            // Later no-store matches are ignored while one is pending.
            if (m_ObjectName == null)
            {
                string[] pushed = new string[4];
                for (int i = 0; i < 4 && i < numParts; i += 1)
                {
                    if (objectName[numParts - i - 1] != null)
                        pushed[i] = ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(objectName[numParts - i - 1]);
                }
                m_ObjectName = pushed;
            }
        }

        public Stack<string[]> Stack
        {
            get
            {
                // Reading Stack pushes the pending name on top and clears it, so another read
                // pushes nothing until a new no-store match.
                if (m_ObjectName != null)
                {
                    m_ObjectStack.Push(m_ObjectName);
                    m_ObjectName = null;
                }
                return m_ObjectStack;
            }
        }
    }
}
