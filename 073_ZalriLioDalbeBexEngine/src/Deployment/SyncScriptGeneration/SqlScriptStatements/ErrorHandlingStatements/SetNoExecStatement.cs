/*
 * Error-handling statement with object type Unknown and optional options and no other data; its
 * SQL comes from ISqlGenerator.SqlFor through Accept.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    internal class SetNoExecStatement : DeploymentScriptStatementBase
    {
        public SetNoExecStatement(Options? options = null)
            : base(BatchType.ErrorHandling, ObjectType.Unknown, options)
        {
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }
    }
}
