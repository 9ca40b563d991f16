/*
 * Declares an empty marker attribute for classes, structs, constructors and methods.
 */
using System;
namespace ZalriLio.Util {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    public sealed class DoNotCaptureVariablesAttribute : System.Attribute {
    }
}
