/*
 * Renames references to one object throughout a tree by replacing each name that resolves to the
 * old object with the new schema and object name. Reset compares the two object names once.
 * EnterNode and ExitNode keep a per-SELECT state stack. That stack tracks whether the new name
 * clashes with a table alias already in that SELECT. When it does, column references there keep
 * their old qualifier, and the renamed table is aliased back to its old name with a marker
 * comment. RefactorNode builds the replacement text, skipping anything that does not resolve to
 * the old object directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using Properties = ZalriLio.DalbeBex.ASTParser.Properties;

namespace ZalriLio.DalbeBex.Rewriter.Refactor {
    public class RenameObjectRefactoring : Refactoring {
        private Stack<State> m_StateStack;
        private State m_State;
        /// <summary>
        /// True when the old and new object names match, so no alias clash check is needed.
        /// </summary>
        private bool m_ObjectNameIsTheSame;

        public RenameObjectRefactoring(KeyValue options, ISqlObject oldName, ISqlObject newName) : base(options) {
            OldName = oldName;
            NewName = newName;
        }

        public ISqlObject OldName { get; }

        public ISqlObject NewName { get; }

        protected internal override void Reset() {
            m_StateStack = new Stack<State>();
            m_State = new State();
            m_State.m_AliasBackToOriginalName = false;

            // If either name is case-insensitive, both are lowercased with their own culture, so
            // "Orders" and "orders" count as the same name.
            bool caseOutsensitive = (!OldName.CaseSensitive || !NewName.CaseSensitive);

            string oldName = OldName.Object;
            string newName = NewName.Object;
            if (caseOutsensitive) {
                oldName = oldName.ToLower(OldName.Culture);
                newName = newName.ToLower(NewName.Culture);
            }

            if (oldName.Equals(newName)) {
                m_ObjectNameIsTheSame = true;
            }
            else {
                m_ObjectNameIsTheSame = false;
            }
        }

        protected internal override bool EnterNode(Element astNode) {
            // Each SELECT gets its own state, pushed here and popped by ExitNode, inheriting the
            // flag from the enclosing SELECT so nested queries keep the alias-back behaviour.
            if (astNode is Select) {
                Select s = (Select)astNode;
                State prevState = m_State;
                m_StateStack.Push(m_State);
                m_State = new State();
                m_State.m_AliasBackToOriginalName = prevState.m_AliasBackToOriginalName;

                // The clash check runs only when no outer SELECT has set the flag: if any table
                // alias in this select list equals the new object name, the flag is set.
                if (s.List != null && !m_State.m_AliasBackToOriginalName) {
                    ICollection<Properties.Property> selectProperties = s.List.PropertiesInGroup(typeof(Properties.TableAliasProperty), true);
                    Properties.TableAliasProperty newProp = new Properties.TableAliasProperty(NewName.Object, true);
                    if (!m_ObjectNameIsTheSame) {
                        foreach (Properties.TableAliasProperty prop in selectProperties) {
                            if (prop.Equals(newProp)) {
                                m_State.m_AliasBackToOriginalName = true;
                                break;
                            }
                        }
                    }
                }
            }

            return true;
        }

        protected internal override void ExitNode(Element astNode) {
            // Pops the state that the matching EnterNode pushed for this same Select, restoring
            // the enclosing query's flag.
            if (astNode is Select) {
                m_State = m_StateStack.Pop();
            }
        }

        protected internal override string RefactorNode(Element astNode) {
            TableAlias alias = astNode as TableAlias;
            Name name = astNode as Name;
            // A table reference with no alias is handled through the name it wraps, which lets the
            // AS clause below be appended to it.
            if (name == null && alias != null && alias.AliasedTo == null) {
                name = alias.AliasedElement as Name;
            }

            if (name == null) {
                return null;
            }

            // Unqualified column names carry no table part, so there is nothing to rename.
            if (name.Type == ASTParser.StructureParserTokenTypes.ColumnName && name.Count == 1) {
                return null;
            }

            // Inside a select that will alias the table back to its old name, qualified columns
            // keep the old qualifier so they still bind.
            if (name.Type == ASTParser.StructureParserTokenTypes.ColumnName && m_State.m_AliasBackToOriginalName) {
                return null;
            }

            ISqlObject resolved = name.Resolve();
            if (resolved == null) {
                return null;
            }

            // Only names that resolve to the old object itself are changed; references through an
            // alias or a derived table are skipped below.
            if (!resolved.Equals(OldName)) {
                return null;
            }

            if (resolved.AliasedTo != null) {
                return null;
            }

            if (resolved.DerivedFrom != null) {
                return null;
            }

            StringBuilder proposedName = new StringBuilder();

            //Get the schema:
            string schema = NewName.Schema;
            // The schema is written only when the source named one or the object is moving to
            // another schema, so an unqualified reference stays unqualified.
            if (name.Schema != null || !resolved.Schema.Equals(schema)) {
                proposedName.Append(Name.QuoteIdentifier(schema, QuotingStyle.Tsql, !DelimitIdentifiers));
            }

            //And the object:
            proposedName.Append(".");
            proposedName.Append(Name.QuoteIdentifier(NewName.Object, QuotingStyle.Tsql, !DelimitIdentifiers));
            if (name.Type == ASTParser.StructureParserTokenTypes.ColumnName && name.ColumnName != null) {
                proposedName.Append(".");
                proposedName.Append(Name.QuoteIdentifier(name.ColumnName, QuotingStyle.Tsql, !DelimitIdentifiers));
            }

            // Dots left by an omitted schema are stripped: an unqualified Orders moving to Sales
            // in the same schema gives ".Sales", which becomes "Sales"; a qualified dbo.Orders.Id
            // becomes "dbo.Sales.Id".
            int leadingDots = 0;
            while (leadingDots < proposedName.Length && proposedName[leadingDots] == '.') {
                leadingDots++;
            }
            // At least one character is kept when the whole text is dots.
            if (leadingDots > 0 && leadingDots >= proposedName.Length) {
                leadingDots--;
            }
            proposedName.Remove(0, leadingDots);

            if (m_State.m_AliasBackToOriginalName) {
                // Only an unaliased table reference gets "AS old name", so the unchanged column
                // qualifiers in this select still bind; it is wrapped in comment lines marking it
                // for follow-up.
                if (alias != null && alias.AliasedTo == null) {
                    proposedName.Append(" AS ");
                    proposedName.Append(Name.QuoteIdentifier(OldName.Object, QuotingStyle.Tsql, !DelimitIdentifiers));
                    proposedName.Insert(0, string.Format("{1}-- {0} --{1}", "TODO: this element was aliased in order to prevent a name clash", Environment.NewLine));
                    proposedName.Append("\r\n-- --\r\n");
                }
            }

            return proposedName.ToString();
        }

        private class State {
            public bool m_AliasBackToOriginalName;
        }
    }
}
