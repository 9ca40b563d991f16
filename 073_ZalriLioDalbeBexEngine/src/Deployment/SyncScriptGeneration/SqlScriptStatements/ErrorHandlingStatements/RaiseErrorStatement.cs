/*
 * Statement with batch type ErrorHandling and object type Unknown that holds only its optional
 * options; Accept hands it to the matching ISqlGenerator.SqlFor overload, which produces its SQL.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    internal class RaiseErrorStatement : DeploymentScriptStatementBase
    {
        public RaiseErrorStatement(Options? options = null)
            : base(BatchType.ErrorHandling, ObjectType.Unknown, options)
        {
        }

        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }
    }
}
