using System;

namespace ZalriLio.Shared.Utils.SmartAssembly
{
    /// <summary>
    /// Tells the build's variable-to-field optimizer to leave all local variables of a method or
    /// constructor alone. It has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute
    {
    }

    /// <summary>
    /// Tells the build's obfuscator not to rename the item. It has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class DoNotObfuscateAttribute : Attribute
    {
    }
}
