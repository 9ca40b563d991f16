using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Remembers the last SET QUOTED_IDENTIFIER and SET ANSI_NULLS statements seen while walking
    /// one file, so they can be attached to the object that follows them.
    /// </summary>
    internal sealed class TextualObjectSqlSettingsFromFolderFactory
    {
        private Element m_LastQuotedIdentifierSet;
        private Element m_LastAnsiNullsSet;
        private readonly FileInfo m_FileInfo;

        public TextualObjectSqlSettingsFromFolderFactory(FileInfo fileInfo)
        {
            m_FileInfo = fileInfo;
        }

        /// <summary>
        /// Only nodes with a child that has a child and a non-null sibling value are considered;
        /// anything else leaves the remembered settings as they were.
        /// </summary>
        public void AnalyseSessionNode(Element currentNode)
        {
            var first = currentNode.getFirstChild();
            if ((first != null) && (first.getFirstChild() != null))
            {
                // Option names are compared in upper case, so "ansi_nulls" and "ANSI_NULLS" match
                // alike.
                string item = first.getFirstChild().getText().ToUpper();
                var second = first.getNextSibling();
                if (second != null)
                {
                    string itemValue = second.getText();
                    if (itemValue != null)
                    {
                        if (item == "QUOTED_IDENTIFIER")
                        {
                            // Save the last quoted identifier value (for this statement) and then 
                            // continue to the next record to look for any further SET statements.
                            // If no further SET statements are contained in this object's textual
                            // definition (after this statement), then the last quoted identifier value
                            // found is used for the object record in the comparison.
                            m_LastQuotedIdentifierSet = currentNode;
                        }
                        else if (item == "ANSI_NULLS")
                        {
                            // A later SET ANSI_NULLS replaces an earlier one, so only the last one
                            // before the object counts.
                            m_LastAnsiNullsSet = currentNode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the remembered settings onto the script source and then clears them, so each SET
        /// statement is applied to at most one object.
        /// </summary>
        public void ProcessTextualObjectSqlSettings(ScriptSource ss)
        {
            if (m_LastAnsiNullsSet != null)
            {
                ss.SetAnsiNulls = new ScriptSource(m_FileInfo, m_LastAnsiNullsSet.TreeStart, m_LastAnsiNullsSet.TreeEnd);
                m_LastAnsiNullsSet = null;
            }
            if (m_LastQuotedIdentifierSet != null)
            {
                ss.SetQuotedIdentifiers = new ScriptSource(m_FileInfo, m_LastQuotedIdentifierSet.TreeStart, m_LastQuotedIdentifierSet.TreeEnd);
                m_LastQuotedIdentifierSet = null;
            }
        }
    }
}
