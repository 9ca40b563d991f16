using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// The exception that is thrown when an attempt is made to add a database 
	/// to a <see cref="DependencyViewerEngine"/> that has the same name as an
	/// existing database.
	/// </summary>
    [Serializable]
    public class DatabaseAlreadyExistsException : DependencyViewerEngineException
	{
		#region Fields (1) 

		/// <summary>
		/// Not written by GetObjectData and not read by the serialization constructor, so it is
		/// null after a round trip.
		/// </summary>
		private readonly IDatabase database;

		#endregion Fields 

		#region Constructors (4) 

		/// <summary>
		/// The parameterless base constructor leaves the message at the framework default.
		/// </summary>
		internal DatabaseAlreadyExistsException(IDatabase database)
		{
			this.database = database;
		}

		internal DatabaseAlreadyExistsException(string message, IDatabase database)
			: base(message)
		{
			this.database = database;
		}

		internal DatabaseAlreadyExistsException(string message, Exception innerException, IDatabase database)
			: base(message, innerException)
		{
			this.database = database;
		}

		/// <summary>
		/// Used by the runtime when deserializing; the database field stays null because nothing
		/// restores it.
		/// </summary>
		internal DatabaseAlreadyExistsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets the database at the cause of this exception.
		/// </summary>
		public IDatabase Database
		{
			// May be null, either because the caller passed null or because the exception was
			// deserialized.
			get { return database; }
		}

		#endregion Properties 

		#region Methods (1) 

		//Public Methods (1)

        /// <summary>
        /// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param><param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param><exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is a null reference (Nothing in Visual Basic).</exception><PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter"/></PermissionSet>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Adds nothing of its own, so only the base exception state is serialized.
			base.GetObjectData (info, context);
		}

		#endregion Methods 
	}
}
