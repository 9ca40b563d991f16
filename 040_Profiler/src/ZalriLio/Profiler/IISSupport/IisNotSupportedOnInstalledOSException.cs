using System;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.IISSupport
{
	/// <summary>
	/// Exception to throw when attempting to use IIS when the installed version of the operating system doesn't support it.
	/// </summary>
	/// <remarks>
	/// For example, IIS is not supported on unlicensed instances of 2008 and Vista.
	/// </remarks>
	[Serializable]
	public class IisNotSupportedOnInstalledOSException : IisException, ISerializable
	{
		/// <summary>
		/// Creates an instance.
		/// </summary>
		internal IisNotSupportedOnInstalledOSException()
		{
		}

		/// <summary>
		/// Creates an instance, setting the exception's description using <paramref name="message"/>.
		/// </summary>
		/// <param name="message">The message describing the reason for the exception.</param>
		internal IisNotSupportedOnInstalledOSException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates an instance, setting the exception's description using <paramref name="message"/>, and using <paramref name="innerException"/> as the inner exception.
		/// </summary>
		/// <param name="message">The message describing the reason for the exception.</param>
		/// <param name="innerException">The inner exception that caused this exception to be thrown.</param>
		internal IisNotSupportedOnInstalledOSException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Creates an instance using the serialization information contained in <paramref name="info"/>.
		/// </summary>
		/// <param name="info">A <seealso cref="SerializationInfo"/> containing the serialized representation of an instance of this class.</param>
		/// <param name="context">Specifies the source and destination of the serialization stream</param>
		internal IisNotSupportedOnInstalledOSException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
