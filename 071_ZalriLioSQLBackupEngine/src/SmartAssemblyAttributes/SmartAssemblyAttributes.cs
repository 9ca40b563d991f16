using System;

namespace ZalriLio.Shared.SQL.SmartAssemblyAttributes
{
    /// <summary>
    /// Marks a method whose local variables must not be captured in error reports (they may hold
    /// passwords).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Struct)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute
    {
    }
}
