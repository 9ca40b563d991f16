/*
 * Holds the procedure or function and the old and new parameter names for a parameter rename. Two
 * nested variants rename matching variable tokens by text. One renames every match except the
 * named parameters of EXEC statements. The other renames only those named parameters. The outer
 * class itself replaces nothing.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Rewriter.Refactor {
    public class RenameParameterRefactoring : Refactoring {
        private readonly ISqlObject m_ProcedureOrFunction;
        private readonly string m_OldParameterName;
        private readonly string m_NewParameterName;
        /// <summary>
        /// Shared with the nested variants, which set it directly from their constructor argument.
        /// </summary>
        private bool m_CaseSensitive;

        public RenameParameterRefactoring(KeyValue options, ISqlObject procedureOrFunction, string oldParameterName, string newParameterName) : base(options) {
            m_ProcedureOrFunction = procedureOrFunction;
            m_OldParameterName = oldParameterName;
            m_NewParameterName = newParameterName;
        }

        public bool CaseSensitive {
            get { return m_CaseSensitive; }
            set { m_CaseSensitive = value; }
        }

        /// <summary>
        /// The outer refactoring replaces no node; matching is done by the nested variants.
        /// </summary>
        protected internal override string RefactorNode(Element astNode) {
            return null;
        }

        //Renames variables of the same name as the parameter within a procedure,
        //leaving the named parameters of exec statements alone.
        private class DumbVariableRename : RenameParameterRefactoring {
            private readonly string m_From;
            private readonly string m_To;

            /// <summary>
            /// The original target text is kept as given, while the search text is lowercased for
            /// case-insensitive runs.
            /// </summary>
            public DumbVariableRename(KeyValue options, ISqlObject procedure, string from, string to, bool caseSensitive) : base(options, procedure, from, to) {
                m_From = from;
                m_To = to;
                m_CaseSensitive = caseSensitive;
                if (!caseSensitive) {
                    // ToLower here uses the current culture, and node text is lowercased the same
                    // way before comparing.
                    m_From = m_From.ToLower();
                }
            }

            protected internal override string RefactorNode(Element astNode) {
                // This reads the parent of each Variable node, so every Variable must have a
                // parent.
                if (astNode.Type == ASTParser.StructureParserTokenTypes.Variable) {
                    if (astNode.Parent.Type == ASTParser.StructureParserTokenTypes.ExecuteParamName) {
                        return null; // Don't want to rename parameterless exec even though we rename an exec.
                        // More elegant would be to have two different refactorings, but that's a fair bit
                        // more complicated.
                    }
                    // With case-insensitive matching, "@ID" lowercases to "@id" and matches a
                    // search text of "@Id", so it is replaced by the target as given.
                    if ((m_CaseSensitive && astNode.getText().Equals(m_From)) || (!m_CaseSensitive && astNode.getText().ToLower().Equals(m_From))) {
                        return m_To;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The counterpart of DumbVariableRename: it renames only variables that name a parameter
        /// in an EXEC call.
        /// </summary>
        private class ExecVariableRename : RenameParameterRefactoring {
            private readonly string m_From;
            private readonly string m_To;

            public ExecVariableRename(KeyValue options, ISqlObject procedure, string from, string to, bool caseSensitive) : base(options, procedure, from, to) {
                m_From = from;
                m_To = to;
                m_CaseSensitive = caseSensitive;
                if (!caseSensitive) {
                    m_From = m_From.ToLower();
                }
            }

            /// <summary>
            /// The EXEC statement, its parameter list and parameter-name nodes are always entered
            /// so the walk reaches the Variable nodes under them.
            /// </summary>
            protected internal override bool EnterNode(Element astNode) {
                switch (astNode.Type) {
                    case ASTParser.StructureParserTokenTypes.ExecuteProcedureStatement:
                    case ASTParser.StructureParserTokenTypes.ExecuteProcedureParameterList:
                    case ASTParser.StructureParserTokenTypes.ExecuteParamName:
                        return true;
                    default:
                        return base.EnterNode(astNode);
                }
            }

            protected internal override string RefactorNode(Element astNode) {
                if (astNode.Type == ASTParser.StructureParserTokenTypes.Variable) {
                    // Variables anywhere except directly under an EXEC parameter name are left
                    // unchanged.
                    if (astNode.Parent.Type != ASTParser.StructureParserTokenTypes.ExecuteParamName) {
                        return null;
                    }
                    if ((m_CaseSensitive && astNode.getText().Equals(m_From)) || (!m_CaseSensitive && astNode.getText().ToLower().Equals(m_From))) {
                        return m_To;
                    }
                }
                return null;
            }
        }
    }
}
