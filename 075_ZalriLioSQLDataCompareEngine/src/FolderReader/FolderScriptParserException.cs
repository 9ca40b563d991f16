/*
 * Declares a serializable exception type for folder script parsing, with the usual constructors
 * that pass a message, a cause or serialized data to SqlDataCompareException.
 */
using System;
using System.Runtime.Serialization;
using ZalriLio.DalbeBex.Engine;


namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    [Serializable]
    public class FolderScriptParserException : SqlDataCompareException
    {
        public FolderScriptParserException()
        {
        }

        public FolderScriptParserException(string message)
            : base(message)
        {
        }

        public FolderScriptParserException(string message, Exception cause)
            : base(message, cause)
        {
        }

        /// <summary>
        /// This constructor lets the type be rebuilt when it is deserialized.
        /// </summary>
        protected FolderScriptParserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
