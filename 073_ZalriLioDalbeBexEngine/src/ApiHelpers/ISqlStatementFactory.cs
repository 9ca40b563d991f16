using System;
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.ApiHelpers
{
    /// <summary>
    /// Turns a SQL script, read only when needed, into deployment script statements, one per batch.
    /// </summary>
    public interface ISqlStatementFactory
    {
        IEnumerable<IDeploymentScriptStatement> CreateStatements(Func<string> lazySql);
    }
}
