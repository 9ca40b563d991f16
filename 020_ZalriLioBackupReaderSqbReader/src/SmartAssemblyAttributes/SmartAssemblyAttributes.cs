using System;

namespace ZalriLio.BackupReader.SqbReader.SmartAssemblyAttributes
{
    /// <summary>
    /// This attribute is used to tell 'SmartAssembly' not to obfuscate this assembly, member or type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Module | AttributeTargets.Struct)]
    public sealed class DoNotObfuscateAttribute : Attribute
    {
    }

    /// <summary>
    /// This attribute is used to tell 'SmartAssembly' not to capture the value a field has when an exception is thrown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DoNotCaptureAttribute : Attribute
    {
    }

    /// <summary>
    /// This attribute is used to tell 'SmartAssembly' not to capture the values variables have when an exception is thrown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Struct)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute
    {
    }

    /// <summary>
    /// This attribute is used to tell 'SmartAssembly' not to capture the values of a type's fields when an exception is thrown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public sealed class DoNotCaptureFieldsAttribute : Attribute
    {
    }
}
