using System;

namespace ZalriLio.SQLPrompt.Utilities
{
    /// <summary>
    /// Tells the build's error reporter not to record the marked field's value in a report. It has
    /// no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class DoNotCaptureAttribute : Attribute
    {
    }

    /// <summary>
    /// Tells the build's error reporter not to record the local variables of the marked method or
    /// constructor. It has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute
    {
    }

    /// <summary>
    /// Tells the build's error reporter not to record any field of the marked type. It has no
    /// effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DoNotCaptureFieldsAttribute : Attribute
    {
    }

    /// <summary>
    /// Tells the build's obfuscator to keep the marked type's name (and, for an enum, its member
    /// names), so it can be saved and read back by name. It has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute
    {
    }
}
