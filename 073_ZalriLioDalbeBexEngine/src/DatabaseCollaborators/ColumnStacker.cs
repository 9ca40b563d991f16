/*
 * Records each matched SQL object or column name as a four-slot array, with the name parts
 * reversed and unquoted, and pushes it onto one shared stack. Callers read that stack through the
 * Stack property, so the latest match is on top.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Factory;

namespace ZalriLio.DalbeBex.Engine.DatabaseCollaborators
{
    internal class ColumnStacker : ISqlColumnReceiver, ISqlObjectReceiver
    {
        private readonly Stack<string[]> m_ColumnStack = new Stack<string[]>();

        public void MatchedSqlObject(string[] objectName, int numParts)
        {
            string[] pushed = new string[4];
            // Slot 0 gets the last part. For the parts {"dbo","T","Col"} with count 3, the array
            // becomes {"Col","T","dbo",null}. Only the last four parts are kept, and a null part
            // leaves its slot null.
            for (int i = 0; i < 4 && i < numParts; i += 1)
            {
                if (objectName[numParts - i - 1] != null)
                    pushed[i] = ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(objectName[numParts - i - 1]);
            }
            m_ColumnStack.Push(pushed);
        }

        /// <summary>
        /// Records nothing, so these names never reach the stack.
        /// </summary>
        public void MatchedNoStoreSqlObject(string[] objectName, int numParts)
        {
        }

        public void MatchedSqlColumn(string[] objectName, int count)
        {
            string[] pushed = new string[4];
            for (int i = 0; i < 4 && i < count; i += 1)
            {
                if (objectName[count - i - 1] != null)
                    pushed[i] = ASTParser.Syntax.Name.RemoveQuotesFromIdentifier(objectName[count - i - 1]);
            }
            m_ColumnStack.Push(pushed);
        }

        public Stack<string[]> Stack
        {
            get { return m_ColumnStack; }
        }
    }
}
