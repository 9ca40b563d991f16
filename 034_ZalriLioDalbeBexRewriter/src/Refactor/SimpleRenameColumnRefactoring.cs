/*
 * Renames a column by text alone, with no name resolution. Single-part column names equal to the
 * old name are replaced by the quoted new name. For CLR types, the first part of a method call
 * written on the column is also renamed. Case sensitivity is fixed at construction as an ordinal
 * comparison.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.Rewriter.Refactor {
    public sealed class SimpleRenameColumnRefactoring : Refactoring {
        private readonly string m_OriginalColumnName;
        private readonly string m_NewColumnName;
        private readonly StringComparison m_CaseSensitive;
        private readonly bool m_IsClrType;

        public SimpleRenameColumnRefactoring(KeyValue options, string originalColumnName, string newColumnName, bool caseSensitive) : this(options, originalColumnName, newColumnName, caseSensitive, false) {}
       
        public SimpleRenameColumnRefactoring(KeyValue options, string originalColumnName, string newColumnName, bool caseSensitive, bool isClrType) : base(options) {
            m_OriginalColumnName = originalColumnName;
            m_NewColumnName = newColumnName;
            // Ordinal and OrdinalIgnoreCase compare character codes only, so results do not depend
            // on culture.
            m_CaseSensitive = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            m_IsClrType = isClrType;
        }

        protected internal override string RefactorNode(Element astNode) {
            Name nodeAsName = astNode as Name;

            if (nodeAsName != null) {
                if (astNode.Type == ASTParser.StructureParserTokenTypes.ColumnName || astNode.Type == ASTParser.StructureParserTokenTypes.NoStoreColumnName) {
                    // Only unqualified names are renamed; a qualified name such as t.Col falls
                    // through and, for a CLR type, can still match below.
                    if (nodeAsName.Count == 1 && nodeAsName.ColumnName != null) {
                        if (nodeAsName.ColumnName.Equals(m_OriginalColumnName, m_CaseSensitive)) {
                            return Name.QuoteIdentifier(m_NewColumnName, QuotingStyle.Tsql, !DelimitIdentifiers);
                        }
                        // An unqualified column that does not match returns at once, so it never
                        // reaches the CLR check.
                        return null;
                    }
                }
            }

            // For a CLR type, in a call such as Col.Method() the column sits in the schema
            // position of the function name, so that first child is replaced when the schema
            // equals the old column name.
            if (m_IsClrType &&
                astNode.Parent is Name && astNode.Parent.Parent is Function && astNode == astNode.Parent.FirstChild) {
                nodeAsName = (Name) astNode.Parent;
                if (string.Equals(nodeAsName.Schema, m_OriginalColumnName, m_CaseSensitive)) {
                    return Name.QuoteIdentifier(m_NewColumnName, QuotingStyle.Tsql, !DelimitIdentifiers);
                }
            }

            return null;
        }
    }
}
