// Stands in for NullGuard.AllowNullAttribute: a marker read by the NullGuard weaver at build time.
using System;

namespace NullGuard
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class AllowNullAttribute : Attribute
    {
    }
}
