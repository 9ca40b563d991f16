using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.Profiler.BaseExceptions
{
	/// <summary>
	/// The base exception for all profiler-related exceptions.
	/// </summary>
	[Serializable]
	public abstract class PerformanceProfilerException : Exception, ISerializable
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected PerformanceProfilerException()
		{
		}

		/// <summary>
		/// Constructor with an error <paramref name="message"/>.
		/// </summary>
		/// <param name="message">The error message.</param>
		protected PerformanceProfilerException(string message)
			: base(message) { }

		/// <summary>
		/// Constructor with an error <paramref name="message"/> and an <paramref name="innerException"/>.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="innerException">An inner exception.</param>
		protected PerformanceProfilerException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Constructor that takes serialization info about this class.
		/// </summary>
		protected PerformanceProfilerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Implements GetObjectData() so this class can be serializable.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This class adds no fields, so it only forwards to the base. A derived exception that
			// adds state must write it here and read it back in its serialization constructor, or
			// the state is lost on deserialization.
			base.GetObjectData(info, context);
		}
	}
}
