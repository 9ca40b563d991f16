/*
 * Raised for results-store failures such as an invalid row index, or a sort or filter refused on a
 * compressed store, with the standard and serialization constructors.
 */
namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    using System;
    using System.Runtime.Serialization;
    [Serializable]
	public class ResultsStoreException : SqlDataCompareException
	{
        public ResultsStoreException() { }

        public ResultsStoreException(string message) : base(message) { }

        public ResultsStoreException(string message, Exception cause) : base(message, cause) { }

        protected ResultsStoreException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
