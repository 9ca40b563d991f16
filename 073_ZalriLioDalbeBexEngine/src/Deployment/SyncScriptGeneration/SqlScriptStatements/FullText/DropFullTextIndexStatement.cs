
/*
 * Holds only the table or view parent (Item1, Parent) for dropping its full-text index; the
 * generator builds the SQL through Accept, and other statement types reach EqualsImpl as null.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText
{
    /// <summary>
    /// Represents a DROP FULLTEXT INDEX statement.
    /// </summary>
    internal class DropFullTextIndexStatement : DeploymentScriptStatementBase<ViewTableSuperClass>
    {
        public DropFullTextIndexStatement(ViewTableSuperClass parent, Options? options = null)
            : base(parent, BatchType.DataDefinition, ObjectType.FullTextIndex, options)
        {
        }

        public ViewTableSuperClass Parent
        {
            get { return Item1; }
        }

       public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

       public override bool Equals(IDeploymentScriptStatement other)
       {
           return EqualsImpl(other as DropFullTextIndexStatement);
       }
    }
}
