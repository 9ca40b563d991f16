/*
 * Holds one inner statement and a sequence of catch statements in the two generic slots of
 * DeploymentScriptStatementBase and exposes them as InnerStatement and CatchStatements. Equals
 * converts the other statement with an as cast, so a statement of any other type reaches
 * EqualsImpl as null.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements
{
    /// <summary>
    /// Represents a BEGIN TRY... END TRY followed by a BEGIN CATCH ... END CATHC containing other IDeploymentCommands
    /// </summary>
    internal class TryCatchStatement : DeploymentScriptStatementBase<IDeploymentScriptStatement, IEnumerable<IDeploymentScriptStatement>>
    {
        public TryCatchStatement(IDeploymentScriptStatement innerStatement,
            IEnumerable<IDeploymentScriptStatement> catchStatements, Options? options = null) 
            : base(innerStatement, catchStatements, BatchType.ErrorHandling, ObjectType.Unknown, options)
        {
        }

        public IDeploymentScriptStatement InnerStatement
        {
            get { return Item1; }
        }

        public IEnumerable<IDeploymentScriptStatement> CatchStatements
        {
            get { return Item2; }
        }

        /// <summary>
        /// Each class needs its own Accept because the static type of this decides which SqlFor
        /// overload is called.
        /// </summary>
        public override string Accept(ISqlGenerator visitor)
        {
            return visitor.SqlFor(this);
        }

        public override bool Equals(IDeploymentScriptStatement other)
        {
            return EqualsImpl(other as TryCatchStatement);
        }
    }
}
