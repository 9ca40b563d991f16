/*
 * Declares five sealed marker attributes with no members, each hidden from editor completion; they
 * carry no logic, so they differ only in where they may be applied. DoNotCaptureVariables, limited
 * to methods and constructors, is the one used on the database helpers in
 * DatabaseCreationInfoGenerator.
 */
using System;
using System.ComponentModel;

namespace ZalriLio.DalbeBex.Engine.SmartAssembly
{
    [DoNotPrune]
    [DoNotObfuscate]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Interface)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DoNotCaptureAttribute : Attribute { }

    [DoNotPrune]
    [DoNotObfuscate]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute { }

    [DoNotPrune]
    [DoNotObfuscate]
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DoNotObfuscateAttribute : System.Attribute { }

    /// <summary>
    /// DoNotPrune marks itself and is the only one of the five allowed on properties, events and
    /// parameters.
    /// </summary>
    [DoNotPrune]
    [DoNotObfuscate]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DoNotPruneAttribute : System.Attribute { }
}
