/*
 * Lazily turns the non-marker batches of an execution block back into deployment statements, each
 * an ArbitrarySqlStatement marked as data manipulation with unknown object type.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment
{
    internal static class ExecutionBlockExtensions
    {
        public static IEnumerable<IDeploymentScriptStatement> GetNonBatchMarkerStatements(this IExecutionBlock executionBlock)
        {
            foreach (var batch in executionBlock.Where(b => !b.Marker))
                yield return new ArbitrarySqlStatement(batch.Contents, BatchType.DataManipulation, ObjectType.Unknown);
        }
    }
}
