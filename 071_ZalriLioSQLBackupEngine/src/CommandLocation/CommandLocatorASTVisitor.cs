/*
 * Walks the syntax tree of a parsed T-SQL script and records the commands it recognises: native
 * BACKUP or RESTORE statements, and the parameter values of calls to a procedure whose name ends
 * in sqlbackup. visit goes depth-first over each node and its siblings. For each hit, the node's
 * source text is cut from the script by its offsets and handed to CommandParser. The results
 * collect in LocatedCommands in the order they are met.
 */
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
    class CommandLocatorASTVisitor : ASTVisitor
    {
        // The token types of 014's T-SQL parser: a procedure call is an ExecuteProcedureName
        // followed by a parameter list, each parameter's value an ExecuteParamValue whose child is
        // the Expression.
        private const Int32 c_SqlBackupTokenType = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes.BACKUP;
        private const Int32 c_SqlRestoreTokenType = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes.RESTORE;
        private const Int32 c_InvocationExpressionTokenType = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes.ExecuteProcedureName;
        private const Int32 c_StoredProcedureArgumentTokenType = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes.ExecuteParamValue;
        private const Int32 c_ExpressionTokenType = ZalriLio.DalbeBex.ASTParser.StructureParserTokenTypes.Expression;

        /// <summary>
        /// Filled by visit in tree order; CommandLocator returns this same list.
        /// </summary>
        private readonly IList<LocatedCommand> m_LocatedCommands;
        private readonly String m_Script;
        /// <summary>
        /// Passed on to CommandParser with each command string.
        /// </summary>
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
        /// Loops along the sibling chain instead of recursing per sibling, so only tree depth costs
        /// stack. Each node is tested both as a statement and as a procedure call before its
        /// children are visited, and a native match does not stop the descent into that node.
        /// </summary>
        public void visit(AST node)
        {
            for (AST current = node; current != null; current = current.getNextSibling())
            {
                if (current.getFirstChild() != null)
                {
                    // The statement keyword is the first child of the statement node; for example,
                    // a node whose first child is a BACKUP token is taken whole as a native
                    // command.
                    Int32 grandChildType = current.getFirstChild().Type;

                    if (grandChildType == c_SqlBackupTokenType ||
                        grandChildType == c_SqlRestoreTokenType)
                        m_LocatedCommands.Add(CreateLocatedCommand(current, true));
                }

                if (current.Type == c_InvocationExpressionTokenType)
                {
                    Element element = (Element)current;

                    // Offsets are start-inclusive and end-exclusive, so TreeEnd minus TreeStart is
                    // the name's length, and a zero-length node is skipped before Substring. The
                    // text test is case-sensitive and checks only the end, so a qualified name
                    // such as master..sqlbackup also matches.
                    if ((element.TreeEnd - element.TreeStart) > 0 &&
                        m_Script
                            .Substring(element.TreeStart, (element.TreeEnd - element.TreeStart))
                            .EndsWith("sqlbackup"))
                    {
                        // Scans the invocation's later siblings and their subtrees for
                        // procedure argument values.
                        foreach (AST child in NodesFrom(current.getNextSibling()))
                        {
                            if (child.Type == c_StoredProcedureArgumentTokenType)
                            {
                                // Only the first child is checked; a parameter whose value is not
                                // an Expression node is skipped.
                                AST last = child.getFirstChild();
                                if (last != null && last.Type == c_ExpressionTokenType)
                                    m_LocatedCommands.Add(CreateLocatedCommand(last, false));
                            }
                        }
                    }
                }

                // Recursing after both checks means commands that lie below a matched node are
                // also found.
                if (current.getFirstChild() != null)
                    visit(current.getFirstChild());
            }
        }

        /// <summary>
        /// The given node, its later siblings and all their descendants: where the parameter values
        /// of a call stand.
        /// </summary>
        private static IEnumerable<AST> NodesFrom(AST first)
        {
            // Pre-order and lazy: each node is yielded before its subtree, and then the next
            // sibling follows.
            for (AST node = first; node != null; node = node.getNextSibling())
            {
                yield return node;
                foreach (AST descendant in NodesFrom(node.getFirstChild()))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Cuts the node's text from the script and parses it. Native text is parsed as T-SQL and
        /// kept as it is. A procedure argument goes through the stored-procedure parser, which also
        /// returns the unescaped text stored in the result. Start and length always describe the
        /// text as written, so a value of length 40 at offset 100 is recorded as 100 and 40 even if
        /// unescaping changes its length.
        /// </summary>
        private LocatedCommand CreateLocatedCommand(AST node, Boolean isNative)
        {
            // Assumes the node is an Element carrying source offsets; any other node type fails
            // this cast.
            Int32 start = ((Element)node).TreeStart;
            Int32 length = ((Element)node).TreeEnd - ((Element)node).TreeStart;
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
