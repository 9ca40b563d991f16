/*
 * Internal exception with no data of its own, creatable empty or from serialized state.
 */
using System;
using System.Runtime.Serialization;

internal class NoResultsException : Exception
{
    public NoResultsException()
    {
    }

    /// <summary>
    /// Base constructor restores the serialized fields.
    /// </summary>
    public NoResultsException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
