using System;
using System.Runtime.Serialization;
using ZalriLio.Profiler.BaseExceptions;
using System.IO;
using System.Security.Permissions;

namespace ZalriLio.Profiler.Application
{
#pragma warning disable 1591 // This is an internal exception
	/// <summary>
	/// Exception thrown when there are problems accessing or creating the default settings folder.
	/// </summary>
	[Serializable]
	public class StorageFoldersException : IOException, ISerializable
	{
		/// <summary>
		/// Constructors are internal, so only this assembly creates it. Because it derives from
		/// IOException, callers that catch IOException also catch it.
		/// </summary>
		internal StorageFoldersException()
		{
		}
		internal StorageFoldersException(String message) : base(message)
		{
		}
		internal StorageFoldersException(String message, int hresult) : base(message, hresult)
		{
		}
		internal StorageFoldersException(String message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed so the runtime can rebuild the exception during deserialization, for example
		/// across app domain boundaries.
		/// </summary>
		internal StorageFoldersException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception thrown when Cecil cannot decode custom attributes for the given type.
	/// This means we can't introspect the attributes and hence the type is not a .Net type.
	/// </summary>
	public sealed class NotDotNetException : Exception
	{
		/// <summary>
		/// All constructors are internal, so code outside this assembly can catch this exception
		/// but never create it.
		/// </summary>
		internal NotDotNetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		internal NotDotNetException(string message, Exception innerException) : base(message, innerException) { }
		internal NotDotNetException(string message) : base(message) { }
		internal NotDotNetException() : base() { }
	}
	#pragma warning restore 1591
}
