/*
 * Rewrites the object name in CREATE or ALTER statements to a fixed new name, optionally only for
 * statements that create one given old object. EnterNode opens batch and statement wrappers, then
 * records each CreateOrAlterStatement it meets and decides whether to descend into it.
 * RefactorNode then replaces a procedure, function, trigger, view or default name node beneath
 * that statement. The replacement is built from the recorded statement's object type. Returning it
 * stops the base walk from descending into the name node.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;

namespace ZalriLio.DalbeBex.Rewriter.Refactor {
    public class FixCreateNameRefactoring : Refactoring {
        /// <summary>
        /// When null, as with the two-argument constructor, every CREATE or ALTER statement reached
        /// is rewritten; otherwise only those whose NewObject equals this name.
        /// </summary>
        private readonly ISqlObject m_OldName;
        private readonly ISqlObject m_NewName;
        /// <summary>
        /// Set by EnterNode for each CreateOrAlterStatement and read by RefactorNode for the name
        /// nodes below it; it starts null, so a name node must be reached after its statement in
        /// the walk.
        /// </summary>
        private CreateOrAlterStatement m_LastStatement;

        public FixCreateNameRefactoring(KeyValue options, ISqlObject oldName, ISqlObject newName) : base(options) {
            if (newName == null) {
                throw new ArgumentNullException("newName", "No new name was passed to FixCreateNameRefactoring");
            }
            m_OldName = oldName;
            m_NewName = newName;
        }

        public FixCreateNameRefactoring(KeyValue options, ISqlObject newName) : this(options, null, newName) {}

        /// <summary>
        /// Only these five node kinds count as the name being created; any other type, including a
        /// table name, yields false.
        /// </summary>
        public bool IsCreateName(int nodeType) {
            switch (nodeType) {
                case ASTParser.StructureParserTokenTypes.ProcedureName:
                case ASTParser.StructureParserTokenTypes.FunctionName:
                case ASTParser.StructureParserTokenTypes.TriggerName:
                case ASTParser.StructureParserTokenTypes.ViewName:
                case ASTParser.StructureParserTokenTypes.DefaultName:
                    return true;
                default:
                    return false;
            }
        }

        protected internal override bool EnterNode(ASTParser.Syntax.Element astNode) {
            int nodeType = astNode.Type;
            // Batch and statement wrappers are always entered so the walk can reach the CREATE or
            // ALTER statement inside them.
            if (nodeType == ASTParser.StructureParserTokenTypes.GoBlock || nodeType == ASTParser.StructureParserTokenTypes.Statement) {
                return true;
            }

            if (astNode is CreateOrAlterStatement) {
                m_LastStatement = (CreateOrAlterStatement) astNode;
                // Returning false keeps the walk out of a statement that creates a different
                // object, so its name node is never offered to RefactorNode.
                if (m_OldName != null) {
                    ISqlObject anotherName = m_LastStatement.NewObject;
                    if (m_OldName.Equals(anotherName)) {
                        return true;
                    }
                    return false;
                }
                return true;
            }

            // Children and grandchildren of the statement are entered, so RefactorNode also sees
            // the level below them; deeper nodes, and nodes whose parent is null, are not entered.
            if (astNode.Parent is CreateOrAlterStatement) {
                return true;
            } else if (astNode.Parent == null) {
                return false;
            } else if (astNode.Parent.Parent is CreateOrAlterStatement) {
                return true;
            } else {
                return false;
            }
        }

        protected internal override string RefactorNode(ASTParser.Syntax.Element astNode) {
            if (IsCreateName(astNode.Type)) {
                ASTParser.Resolvers.SqlObjectType oType = m_LastStatement.NewObjectType;
                // A single space is prepended when the statement's first child starts at the
                // statement's End position, so the new name is not joined to the text before it.
                bool newStatementOnNameLine = (m_LastStatement.FirstChild?.TreeStart == m_LastStatement.End);

                // A database name takes no schema, so only the object part is written; every other
                // type is written as schema, a dot, then object, each quoted with the negated
                // DelimitIdentifiers flag.
                if (oType == SqlObjectType.Database) {
                    return (newStatementOnNameLine ? " " : string.Empty)
                           + ASTParser.Syntax.Name.QuoteIdentifier(m_NewName.Object, ASTParser.Syntax.QuotingStyle.Tsql, !DelimitIdentifiers);
                } else {
                    return (newStatementOnNameLine ? " " : string.Empty)
                           + ASTParser.Syntax.Name.QuoteIdentifier(m_NewName.Schema, ASTParser.Syntax.QuotingStyle.Tsql, !DelimitIdentifiers)
                           + "." + ASTParser.Syntax.Name.QuoteIdentifier(m_NewName.Object, ASTParser.Syntax.QuotingStyle.Tsql, !DelimitIdentifiers);
                }
            } else {
                return null;
            }
        }
    }
}
