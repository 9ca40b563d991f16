using System;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.BaseExceptions
{
	/// <summary>
	/// A simple "don't know what to tell you" exception that indicates a catastrophic
	/// internal failure.
	/// </summary>
	[Serializable]
	public class OMGTheEndIsNighException : PerformanceProfilerException, ISerializable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public OMGTheEndIsNighException() : base()
		{ }

		/// <summary>
		/// Constructor with an error <paramref name="message"/>.
		/// </summary>
		/// <param name="message">The error message.</param>
		public OMGTheEndIsNighException(string message)
			: base(message)
		{ }

		/// <summary>
		/// Constructor with an error <paramref name="message"/> and an <paramref name="innerException"/>.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="innerException">Another exception to wrap inside this exception.</param>
		public OMGTheEndIsNighException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// This function is here because the built-in class's visibility is protected, and
		/// FxCop warns that this will cause latent bugs when trying to serialize this class.
		/// According to Rule #46.1 in "Framework Design Guidelines" this member should be 
		/// protected internal.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected internal OMGTheEndIsNighException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
