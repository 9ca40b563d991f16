/*
 * Empty marker attribute for classes, structs, constructors and methods, hidden from editor
 * completion lists; it carries no data itself.
 */
using System;
using System.ComponentModel;

namespace ZalriLio.Legacy.Serialization.SmartAssemblyAttributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DoNotCaptureVariablesAttribute : Attribute
    {
    }
}
