/*
 * Adapts an ExecutionBlock to IBatchBuilder: each deployment statement is turned into SQL by the
 * generator and added as a batch. A helper wraps the builder in a SectionBuilder. Reading the
 * ExecutionBlock property calls StopWriting before returning the block, and ToString goes through
 * that property.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
    internal class ExecutionBlockBatchBuilder : IBatchBuilder, IDisposable
    {
        /// <summary>
        /// Owned by this builder and released in Dispose.
        /// </summary>
        private readonly ExecutionBlock m_ExecutionBlock = new ExecutionBlock();

        public ExecutionBlock ExecutionBlock
        {
            get
            {
                m_ExecutionBlock.StopWriting();
                return m_ExecutionBlock;
            }
        }

        public long BatchCount()
        {
            return m_ExecutionBlock.Count();
        }

        public override string ToString()
        {
            return ExecutionBlock.GetString();
        }

        public void Dispose()
        {
            m_ExecutionBlock.Dispose();
        }

        void IBatchBuilder.AddStatement(IDeploymentScriptStatement statement, DeploymentScriptSqlGenerator sqlGenerator)
        {
            m_ExecutionBlock.AddBatch(statement.Accept(sqlGenerator));
        }

        void IBatchBuilder.AddBatchMarker()
        {
            // No marker is added while BatchWritten is false.
            if (m_ExecutionBlock.BatchWritten)
                m_ExecutionBlock.AddBatchMarker();
        }
    }

    internal static class ExecutionBlockBatchBuilderExtensions
    {
        public static SectionBuilder WrapInSectionBuilder(
            this ExecutionBlockBatchBuilder batchBuilder,
            Options options,
            IFeatureChecker targetFeatures)
        {
            // Each call builds a new filter with fresh SqlSetOptions, so separately wrapped
            // builders share no filter state.
            var filter = new OptimizingFilter(new SqlSetOptions());
            return new SectionBuilder(options, targetFeatures, batchBuilder, filter);
        }
    }
}
