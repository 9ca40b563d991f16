
/*
 * Stores the full-text field to remove as Item1 (Field) and its parent's name as Item2
 * (ParentName) in a data-definition statement of object type FullTextIndex. Its SQL comes from the
 * generator through Accept, and other statement types reach EqualsImpl as null.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a ALTER FULLTEXT INDEX ... DROP(...) statement.
    /// </summary>
    internal class AlterFullTextIndexDropColumnStatement : DeploymentScriptStatementBase<IField, string>
    {
        public AlterFullTextIndexDropColumnStatement(IField field, string parentName, Options? options = null)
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
            return EqualsImpl(other as AlterFullTextIndexDropColumnStatement);
        }
    }
}
