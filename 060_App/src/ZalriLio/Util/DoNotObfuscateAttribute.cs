/*
 * Declares an empty marker attribute for assemblies, modules, classes, structs, enums, methods,
 * fields, interfaces and delegates.
 */
using System;
namespace ZalriLio.Util
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public sealed class DoNotObfuscateAttribute : Attribute
    {
    }
}
