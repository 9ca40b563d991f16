using System;
using System.Runtime.Serialization;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Base exception for all exceptions thrown in the data compare library
	/// </summary>
	[Serializable]
	public abstract class SqlDataCompareException : Exception
	{
        /// <summary>
        /// Default constructor
        /// </summary>
        protected SqlDataCompareException()
		{}

        /// <summary>
        /// Constructor with message
        /// </summary>
        /// <param name="message"></param>
        protected SqlDataCompareException(string message) : base(message)
		{}

        /// <summary>
        /// Constructor with message and cause exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cause"></param>
        protected SqlDataCompareException(string message, Exception cause) : base(message, cause)
		{}

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SqlDataCompareException(
			SerializationInfo info, StreamingContext context) : base(info, context)
		{}
	}

	/// <summary>
	/// Hierarchy representing Exceptions thrown by the SQLDataCompare library
	/// They serve no particular purpose, but may be useful in the future of
	/// we need to build advanced exception handling
	/// </summary>
	[Serializable]
	public class SqlProviderException : SqlDataCompareException
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public SqlProviderException() {}

        /// <summary>
        /// Constructor with message
        /// </summary>
        /// <param name="message"></param>
        public SqlProviderException(string message) : base(message)
		{}

        /// <summary>
        /// Constructor with message and cause exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cause"></param>
        public SqlProviderException(string message, Exception cause) : base(message, cause)
		{}

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected SqlProviderException(
			SerializationInfo info, StreamingContext context) : base(info, context)
		{}
	}
}
