/*
 * Internal exception that forwards a column, and optionally a message and cause, unchanged to
 * UnableToRetrieveLOBDataException's matching constructors.
 */
using System;
using ZalriLio.LogRescue.Scripting;

internal class LobRetrievalFailedException : UnableToRetrieveLOBDataException
{
    public LobRetrievalFailedException(Column column) : base(column)
    {
    }

    public LobRetrievalFailedException(Column column, String message) : 
        base(column, message)
    {
    }

    /// <summary>
    /// Passes the triggering exception on to the base as its cause.
    /// </summary>
    public LobRetrievalFailedException(Column column, string message, Exception cause) : 
        base(column, message, cause)
    {
    }
}
