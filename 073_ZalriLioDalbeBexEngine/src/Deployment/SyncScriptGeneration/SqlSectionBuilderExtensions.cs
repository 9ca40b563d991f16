/*
 * Adds each statement of a sequence to a section builder as its own batch, in sequence order;
 * enumerating the sequence runs any lazy generation behind it.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    internal static class SqlSectionBuilderExtensions
    {
        public static void AddBatches(this ISqlSectionBuilder sectionBuilder,
                                      IEnumerable<IDeploymentScriptStatement> objectStatementPairs)
        {
            foreach (var objectStatementPair in objectStatementPairs)
            {
                sectionBuilder.AddBatch(objectStatementPair);
            }
        }
    }
}
