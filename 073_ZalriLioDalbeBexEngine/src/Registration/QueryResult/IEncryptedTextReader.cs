namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    /// <summary>
    /// Where the encrypted definition of an object (a procedure, view, function or trigger created
    /// WITH ENCRYPTION) can be read from, when the source allows it.
    /// </summary>
    internal interface IEncryptedTextReader
    {
        /// <summary>
        /// Whether encrypted text can be read at all from this source.
        /// </summary>
        bool CanDecrypt { get; }

        /// <summary>
        /// The encrypted bytes of the object's definition, from the row of the result set that
        /// holds it.
        /// </summary>
        byte[] GetEncryptedText(IResultSet resultSet, int objectID);
    }
}
