/*
 * Splits SQL script text into batches and wraps each non-marker batch as a data-manipulation
 * statement with an undefined object type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using IDeploymentScriptStatement = ZalriLio.Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement;

namespace ZalriLio.DalbeBex.Engine.ApiHelpers
{
    public class DeploymentScriptStatementFactory : ISqlStatementFactory
    {
        private IDeploymentScriptStatement CreateStatement(Func<string> lazySql)
        {
            return new LazyArbitrarySqlStatement(new Lazy<string>(lazySql), BatchType.DataManipulation, ObjectType.Undefined);
        }

        /// <summary>
        /// Because this is an iterator, lazySql runs only when enumeration starts, and the Lazy is
        /// read at once, so the delegate runs once per enumeration; the loaded block is disposed
        /// when enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<IDeploymentScriptStatement> CreateStatements(Func<string> lazySql)
        {
            using (var executionBlock = BlockLoader.LoadFromString(new Lazy<string>(lazySql).Value))
            {
                foreach (var statement in executionBlock
                    .Where(batch => !batch.Marker)
                    .Select(batch => CreateStatement(() => batch.Contents)))
                {
                    yield return statement;
                }
            }
        }
    }
}
