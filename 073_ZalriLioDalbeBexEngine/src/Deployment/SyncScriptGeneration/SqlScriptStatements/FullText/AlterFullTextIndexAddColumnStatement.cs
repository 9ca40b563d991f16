
/*
 * Pairs the full-text field to add (Item1, Field) with the name of its parent (Item2, ParentName)
 * as a data-definition statement of object type FullTextIndex. Accept passes it to the matching
 * ISqlGenerator.SqlFor overload, and Equals passes an as cast of the other statement to
 * EqualsImpl.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a ALTER FULLTEXT INDEX ... ADD(...) statement.
    /// </summary>
    internal class AlterFullTextIndexAddColumnStatement : DeploymentScriptStatementBase<IField, string>
    {
        public AlterFullTextIndexAddColumnStatement(IField field, string parentName, Options? options = null)
            : base(field, parentName, BatchType.DataDefinition, ObjectType.FullTextIndex, options)
        {
        }

        public IField Field
        {
            get { return Item1; }
        }

        public string ParentName
        {
            get { return Item2; }
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as AlterFullTextIndexAddColumnStatement);
        }
    }
}
