using System;
using System.Linq;

namespace ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly
{
    /// <summary>
    /// Use this attribute to prevent variable-to-field optimizer from affecting affected variables.
    /// </summary>
    [DoNotPrune, DoNotObfuscate, AttributeUsage(AttributeTargets.Field)]
    public sealed class DoNotCaptureAttribute : Attribute { }

    /// <summary>
    /// Use this attribute to prevent variable-to-field optimizer from affecting all local variables in a method or constructor.
    /// </summary>
    [DoNotPrune, DoNotObfuscate, AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute { }

    /// <summary>
    /// Use this attribute to prevent variable-to-field optimizer from promoting any variables into a type's fields.
    /// </summary>
    [DoNotPrune, DoNotObfuscate, AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class DoNotCaptureFieldsAttribute : Attribute { }

    /// <summary>
    /// Use this attribute to tell Dotfuscator not to rename a type, method, field or event.
    /// </summary>
    [DoNotPrune, DoNotObfuscate, AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class DoNotObfuscateAttribute : System.Attribute { }
}
