/*
 * Declares an empty, sealed, internal marker attribute that carries no data or behaviour.
 */
using System;

#pragma warning disable SA1402 // File may only contain a single type
#pragma warning disable SA1649 // File name must match first type name
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
