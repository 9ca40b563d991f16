namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
    using System;

    /// <summary>
    /// A failure of the native reader or of an ODBC call it made.
    /// </summary>
    [Serializable]
    public class NativeSQLException : Exception
    {
        public NativeSQLException(string message) : base(message)
        {
        }
    }
}
