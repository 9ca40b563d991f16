/*
 * Holds the outcome of generating deployment SQL. Messages and the rollback flag go to the base
 * result, while this class keeps the execution block, the statements it came from, and five
 * positions within the block. The positions are copied out of the ExecutionBlockIndexes argument
 * when the object is built, so they stay fixed afterwards.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment;
using IDeploymentScriptStatement = ZalriLio.DalbeBex.Engine.Deployment.IDeploymentScriptStatement;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    public class SqlGenerationResult : DeploymentResult, ISqlGenerationResult
    {
        /// <summary>
        /// Offsets into m_ExecutionBlock that mark the script's regions: the top non-transactional
        /// part, the start and end of the transactional part, the end before error handling, and
        /// the static-data insert point.
        /// </summary>
        private readonly long m_EndOfTransactionalStatements;
        private readonly long m_StartOfTransactionalStatements;
        private readonly long m_StartOfTopNonTransactionalStatements;
        private readonly long m_StaticDataInsertPosition;
        private readonly long m_EndOfDeploymentBeforeErrorHandling;
        private readonly IEnumerable<IDeploymentScriptStatement> m_DeploymentScriptActions;
        private readonly ExecutionBlock m_ExecutionBlock;

        internal SqlGenerationResult(IEnumerable<IDeploymentMessage> allMessages,
            IEnumerable<IDeploymentScriptStatement> deploymentScriptActions,
            ExecutionBlock executionBlock,
            ExecutionBlockIndexes executionBlockIndexes,
            bool canRollBackOnFailure)
            : base(
                allMessages, canRollBackOnFailure)
        {
            m_StartOfTopNonTransactionalStatements = executionBlockIndexes.StartOfTopNonTransactionalStatements;
            m_StartOfTransactionalStatements = executionBlockIndexes.StartOfTransactionalStatements;
            m_EndOfTransactionalStatements = executionBlockIndexes.EndOfTransactionalStatements;
            m_EndOfDeploymentBeforeErrorHandling = executionBlockIndexes.EndOfDeploymentBeforeErrorHandling;
            m_StaticDataInsertPosition = executionBlockIndexes.StaticDataInsertPosition;

            m_DeploymentScriptActions = deploymentScriptActions;
            m_ExecutionBlock = executionBlock;
        }

        /// <summary>
        /// ISqlGenerationResult exposes the block only as object; this returns the same instance as
        /// the typed ExecutionBlock property.
        /// </summary>
        object ISqlGenerationResult.ExecutionBlock => m_ExecutionBlock;

        public ExecutionBlock ExecutionBlock => m_ExecutionBlock;
        public long StartOfTopNonTransactionalStatements => m_StartOfTopNonTransactionalStatements;
        public long StartOfTransactionalStatements => m_StartOfTransactionalStatements;
        public long EndOfTransactionalStatements => m_EndOfTransactionalStatements;
        public long EndOfDeploymentBeforeErrorHandling => m_EndOfDeploymentBeforeErrorHandling;
        public long StaticDataInsertPosition => m_StaticDataInsertPosition;
        /// <summary>
        /// Internal, so the statement list is visible only inside this assembly, unlike the public
        /// block and positions.
        /// </summary>
        internal IEnumerable<IDeploymentScriptStatement> DeploymentScriptActions => m_DeploymentScriptActions;
    }
}
