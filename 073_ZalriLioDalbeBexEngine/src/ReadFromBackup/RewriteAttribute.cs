using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Marks a member that a build step rewrites (the enumerator and the per-row fields of the
    /// extended-properties queryer). It carries nothing and changes nothing at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Field)]
    internal sealed class RewriteAttribute : Attribute
    {
    }
}
