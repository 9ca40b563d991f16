/*
 * Pairs an existence-checkable object with settable SQL text, plus a parent view or table and a
 * message.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    using ZalriLio.DalbeBex.Engine;
    using System;

    internal interface IObjectSqlPair
    {
        ICanExistenceCheck Object { get; }
        string Sql { get; set; }
        ViewTableSuperClass Parent { get; }
        Message Message { get; }
    }
}
