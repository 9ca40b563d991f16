/*
 * Declares an empty marker attribute that can be applied only to fields.
 */
using System;

namespace ZalriLio.Util
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DoNotCaptureAttribute : Attribute
    {
    }
}
