using System;
using System.Runtime.Serialization;
using ZalriLio.Profiler.BaseExceptions;

namespace ZalriLio.Profiler.OS
{
	/// <summary>
	/// Exception to throw when something goes wrong detecting the version of Windows.
	/// </summary>
	[Serializable]
	public class WindowsVersionDetectionException : PerformanceProfilerException, ISerializable
	{
		/// <summary>
		/// Stays 0 for every constructor that takes no error code.
		/// </summary>
		private readonly int _win32ErrorCode;

		/// <summary>
		/// Creates an instance using <paramref name="win32ErrorCode"/> as the Win32 Error Code stored in the instance.
		/// </summary>
		/// <param name="win32ErrorCode">The Win32 Error Code stored in the instance.</param>
		internal WindowsVersionDetectionException(int win32ErrorCode)
		{
			// No base message is set here, so the exception carries the framework's default
			// message.
			_win32ErrorCode = win32ErrorCode;
		}

		/// <summary>
		/// Creates an instance using <paramref name="win32ErrorCode"/> as the Win32 Error Code stored in the instance, and setting the exception's description using <paramref name="message"/>.
		/// </summary>
		/// <param name="message">The message describing the reason for the exception.</param>
		/// <param name="win32ErrorCode">The Win32 Error Code stored in the instance.</param>
		internal WindowsVersionDetectionException(string message, int win32ErrorCode)
			: base(message)
		{
			_win32ErrorCode = win32ErrorCode;
		}

		/// <summary>
		/// Creates an instance using <paramref name="win32ErrorCode"/> as the Win32 Error Code stored in the instance, and setting the exception's description using <paramref name="message"/>, and using <paramref name="innerException"/> as the inner exception.
		/// </summary>
		/// <param name="message">The message describing the reason for the exception.</param>
		/// <param name="win32ErrorCode">The Win32 Error Code stored in the instance.</param>
		/// <param name="innerException">The inner exception that caused this exception to be thrown.</param>
		internal WindowsVersionDetectionException(string message, int win32ErrorCode, Exception innerException)
			: base(message, innerException)
		{
			_win32ErrorCode = win32ErrorCode;
		}

		/// <summary>
		/// Creates an instance.
		/// </summary>
		internal WindowsVersionDetectionException()
		{
		}

		/// <summary>
		/// Creates an instance, setting the exception's description using <paramref name="message"/>.
		/// </summary>
		/// <param name="message">The message describing the reason for the exception.</param>
		internal WindowsVersionDetectionException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates an instance, setting the exception's description using <paramref name="message"/>, and using <paramref name="innerException"/> as the inner exception.
		/// </summary>
		/// <param name="message">The message describing the reason for the exception.</param>
		/// <param name="innerException">The inner exception that caused this exception to be thrown.</param>
		internal WindowsVersionDetectionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Populates the <paramref name="info"/> object with information about this instance:
		/// <list type="bullet">
		///		<item><description>the Win32 Error Code</description></item>
		///		<item><description>base class's information</description></item>
		/// </list>
		/// </summary>
		/// <param name="info">A <seealso cref="SerializationInfo"/> that will hold the serialized representation of this instance.</param>
		/// <param name="context">Specifies the source and destination of the serialization stream</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base data is written first, then the error code under the key "Win32ErrorCode".
			// The deserializing constructor reads that same key, so the two names must stay in
			// step.
			base.GetObjectData(info, context);
			info.AddValue("Win32ErrorCode", _win32ErrorCode);
		}

		/// <summary>
		/// Creates an instance using the serialization information contained in <paramref name="info"/>.
		/// </summary>
		/// <param name="info">A <seealso cref="SerializationInfo"/> containing the serialized representation of an instance of this class.</param>
		/// <param name="context">Specifies the source and destination of the serialization stream</param>
		protected WindowsVersionDetectionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// GetInt32 throws if the stream lacks "Win32ErrorCode", so data from a type that never
			// wrote this key cannot be read back into this exception.
			_win32ErrorCode = info.GetInt32("Win32ErrorCode");
		}

		/// <summary>
		/// The Win32 Error Code.
		/// </summary>
		public int Win32ErrorCode
		{
			// Callers should treat 0 as "no code supplied", since the constructors without an
			// error code leave the field at 0.
			get { return _win32ErrorCode; }
		}

	}
}
