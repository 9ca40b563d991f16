/*
 * Defines an internal, partial attribute that holds a byte array of nullability flags. It can be
 * applied once per class, property, field, event, parameter, return value or generic parameter,
 * and it is not inherited.
 */
using System;

#pragma warning disable SA1402 // File may only contain a single type
#pragma warning disable SA1313 // Parameter names not to be capitalized

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
        AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// A single byte is wrapped in a one-element array, so NullableFlags is an array either
        /// way.
        /// </summary>
        public NullableAttribute(byte a)
        {
            NullableFlags = new byte[] { a };
        }

        /// <summary>
        /// Stores the caller's array as given.
        /// </summary>
        public NullableAttribute(byte[] a)
        {
            NullableFlags = a;
        }
    }
}
