/*
 * A deployment statement that an ISqlGenerator visitor turns into SQL text through Accept. It
 * carries its batch type, object type, optional options and required SET options, and it extends
 * the shared interface of the same name, which is why that base is written with its full
 * namespace.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    using ZalriLio.Shared.ComparisonInterfaces.Deployment;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
    using System;

    internal interface IDeploymentScriptStatement : IEquatable<IDeploymentScriptStatement>, Shared.ComparisonInterfaces.Deployment.IDeploymentScriptStatement
    {
        string Accept(ISqlGenerator visitor);
        BatchType BatchType { get; }
        ZalriLio.DalbeBex.Engine.ObjectType ObjectType { get; }
        Options? Options { get; }
        SqlSetOptions RequiredSqlSetOptions { get; }
    }
}
