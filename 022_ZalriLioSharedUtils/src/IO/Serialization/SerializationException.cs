using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationException is the base exception class for all exceptions that may be thrown by the
	/// serializer code.
	/// </summary>
	[Serializable]
	public class SerializationException : Exception {
		/// <summary>
		/// Constructs a new SerializationException.
		/// </summary>
		public SerializationException() {}

		/// <summary>
		/// Constructs a new SerializationException, which uses message as a brief description of 
		/// the specific error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		public SerializationException(string message) : base(message) {}

		/// <summary>
		/// Constructs a new SerializationException, which uses innerException as the exception that
		/// caused this exception to be thrown.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="innerException">The innerException</param>
		public SerializationException(string message, Exception innerException) : base(message, innerException) {}

		/// <summary>
		/// Constructs a new SerializationException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
