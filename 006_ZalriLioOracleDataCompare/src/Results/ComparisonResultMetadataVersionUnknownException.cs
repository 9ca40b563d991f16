/*
 * Thrown when stored metadata names a version with no registered serializer.
 */
using System;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public sealed class ComparisonResultMetadataVersionUnknownException : Exception
    {
    }
}
