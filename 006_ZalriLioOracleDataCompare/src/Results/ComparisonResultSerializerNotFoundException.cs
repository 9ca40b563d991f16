/*
 * Thrown when serializing while no versioned serializer is registered.
 */
using System;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public sealed class ComparisonResultSerializerNotFoundException : Exception
    {
    }
}
