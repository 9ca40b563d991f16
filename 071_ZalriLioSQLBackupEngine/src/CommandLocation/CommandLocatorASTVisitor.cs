using System;
using System.Collections.Generic;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.TSQL;
using ZalriLio.SQLBackup.Engine.Functional;
using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.SQLBackup.Engine.CommandLocation
{
    /// <summary>
    /// Walks a parsed script and collects native BACKUP or RESTORE statements and calls to
    /// sqlbackup.
    /// </summary>
    class CommandLocatorASTVisitor : ASTVisitor
    {
        private const Int32 c_SqlBackupTokenType = 1024;
        private const Int32 c_SqlRestoreTokenType = 1019;
        private const Int32 c_InvocationExpressionTokenType = 246;
        private const Int32 c_StoredProcedureArgumentTokenType = 249;
        private const Int32 c_ExpressionTokenType = 250;

        private readonly IList<LocatedCommand> m_LocatedCommands;
        private readonly String m_Script;
        readonly Version m_VersionOfSqlBackupServerComponents;

        internal CommandLocatorASTVisitor(String script, Version versionOfSqlBackupServerComponents)
        {
            m_Script = script;
            m_VersionOfSqlBackupServerComponents = versionOfSqlBackupServerComponents;
            m_LocatedCommands = new List<LocatedCommand>();
        }

        internal IList<LocatedCommand> LocatedCommands
        {
            get { return m_LocatedCommands; }
        }

        /// <summary>
        /// Walks siblings in a loop and recurses into children, so every node in the tree is
        /// visited once.
        /// </summary>
        public void visit(AST node)
        {
            for (AST current = node; current != null; current = current.getNextSibling())
            {
                if (current.getFirstChild() != null)
                {
                    // The statement keyword is the node's first child, so the whole parent node is
                    // what gets recorded as the command.
                    Int32 grandChildType = current.getFirstChild().Type;

                    if (grandChildType == c_SqlBackupTokenType ||
                        grandChildType == c_SqlRestoreTokenType)
                        m_LocatedCommands.Add(CreateLocatedCommand(current, true));
                }

                if (current.Type == c_InvocationExpressionTokenType)
                {
                    Element element = (Element)current;

                    // The match is on the invocation text ending with "sqlbackup", so a
                    // schema-qualified name also matches, and the match is case-sensitive.
                    if (element.TreeLength > 0 &&
                        m_Script
                            .Substring(element.TreeStart, element.TreeLength)
                            .EndsWith("sqlbackup"))
                    {
                        // Scans the invocation node and its later siblings for procedure
                        // arguments.
                        for (AST child = current; child != null; child = child.getNextSibling())
                        {
                            if (child.Type == c_StoredProcedureArgumentTokenType)
                            {
                                AST last = child.getFirstChild();
                                // Only an argument whose first child is an expression is parsed as
                                // a command string.
                                if (last != null && last.Type == c_ExpressionTokenType)
                                    m_LocatedCommands.Add(CreateLocatedCommand(last, false));
                            }
                        }
                    }
                }

                if (current.getFirstChild() != null)
                    visit(current.getFirstChild());
            }
        }

        /// <summary>
        /// Native commands are parsed as they appear; procedure arguments are unescaped by the
        /// parser first, so the stored text can differ in length from the script span.
        /// </summary>
        private LocatedCommand CreateLocatedCommand(AST node, Boolean isNative)
        {
            Int32 start = ((Element)node).TreeStart;
            Int32 length = ((Element)node).TreeLength;
            String subscript = m_Script.Substring(start, length);
            String unescapedSubscript;
            FList<ParseError> errors;

            Command command;
            if (isNative)
            {
                unescapedSubscript = subscript;
                command = CommandParser.ParseCommandString(unescapedSubscript, m_VersionOfSqlBackupServerComponents, out errors);
            }
            else
            {
                command = CommandParser.ParseStoredProcedureParameterString(subscript, m_VersionOfSqlBackupServerComponents, out unescapedSubscript, out errors);
            }

            return new LocatedCommand(unescapedSubscript, command, errors, isNative, start, length);
        }
    }
}
