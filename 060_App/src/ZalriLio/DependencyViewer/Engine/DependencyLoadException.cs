using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// The exception that is thrown when there is a problem loading the dependencies
	/// out of a database.
	/// </summary>
	[Serializable]
	public abstract class DependencyLoadException : DependencyViewerEngineException, ISerializable
	{
		#region Constructors (4) 

		/// <summary>
		/// Abstract base; the constructors are internal so only engine types can derive from it.
		/// </summary>
		internal DependencyLoadException()
		{
		}

		internal DependencyLoadException(string message)
			: base(message)
		{
		}

		internal DependencyLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Required by the runtime for deserialization of derived exceptions.
		/// </summary>
		internal DependencyLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Constructors 

		#region Methods (1) 

		//Public Methods (1)

        /// <summary>
        /// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param><param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param><exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference (Nothing in Visual Basic).</exception><PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter"/></PermissionSet>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Declared so derived classes can override and call back into the serialization chain.
			base.GetObjectData(info, context);
		}

		#endregion Methods 
	}
}
