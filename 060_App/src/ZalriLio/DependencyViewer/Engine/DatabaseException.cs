using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// The exception that is thrown when there is a problem with a <see cref="Database"/>.
	/// </summary>
	[Serializable]
	public class DatabaseException : DependencyLoadException, ISerializable
	{
		#region Constants (1) 

		/// <summary>
		/// Key under which GetObjectData stores the database; the serialization constructor
		/// reads it back.
		/// </summary>
		private const string databaseKey = "Database";

		#endregion Constants 

		#region Fields (1) 

		private readonly IDatabase database;

		#endregion Fields 

		#region Constructors (4) 

		internal DatabaseException(IDatabase database)
		{
			this.database = database;
		}

		internal DatabaseException(string message, IDatabase database)
			: base(message)
		{
			this.database = database;
		}

		internal DatabaseException(string message, Exception innerException, IDatabase database)
			: base(message, innerException)
		{
			this.database = database;
		}

		/// <summary>
		/// Restores base exception state and the database written by GetObjectData.
		/// </summary>
		internal DatabaseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.database = (IDatabase)info.GetValue(databaseKey, typeof(IDatabase));
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets the database at the cause of this exception.
		/// </summary>
		public IDatabase Database
		{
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
			// Serializing the database requires the IDatabase instance itself to be serializable,
			// or the formatter fails here.
			info.AddValue(databaseKey, Database);
			base.GetObjectData (info, context);
		}

		#endregion Methods 
	}
}
