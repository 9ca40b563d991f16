using System;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.Tasks
{
	/// <summary>
	/// 	An exception to throw in units of work supporting out of band cancellation.
	/// </summary>
	public class TaskCancelledException : Exception
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref = "TaskCancelledException" /> class.
		/// </summary>
		public TaskCancelledException()
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref = "TaskCancelledException" /> class.
		/// </summary>
		/// <param name = "message">The message.</param>
		public TaskCancelledException(string message) : base(message)
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref = "TaskCancelledException" /> class.
		/// </summary>
		/// <param name = "message">The message.</param>
		/// <param name = "innerException">The inner exception.</param>
		public TaskCancelledException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref = "TaskCancelledException" /> class
		/// 	with serialized data.
		/// </summary>
		/// <param name = "info">The <see cref = "SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name = "context">The <see cref = "StreamingContext" /> that contains contextual information about the source or destination.</param>
		/// <exception cref = "ArgumentNullException">The <paramref name = "info" /> parameter is null. </exception>
		/// <exception cref = "SerializationException">The class name is null or <see cref = "P:System.Exception.HResult" /> is zero (0). </exception>
		/// <PermissionSet>
		/// 	<IPermission class = "System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"
		/// 	              version = "1"
		/// 	              Flags = "SerializationFormatter" />
		/// </PermissionSet>
		protected TaskCancelledException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
