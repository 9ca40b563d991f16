using System;
using System.Runtime.Serialization;

using Dependencies;
using ZalriLio.DependencyViewer.Engine;

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// Indicates that a local object had a permissions problem getting data. The object is made encrypted.
	/// </summary>
	[Serializable]
	public class ObjectEncryptedException : DependencyViewerEngineException, ISerializable
	{
        /// <summary>
        /// The object that failed to load.
        /// </summary>
        [NonSerialized]
        private readonly IDependencyObject obj;

        internal ObjectEncryptedException(IDependencyObject obj) 
            : base()
        {
            this.obj = obj;
        }

		internal ObjectEncryptedException( string message, IDependencyObject obj )
            : base(message)
		{
			this.obj = obj;
		}

		internal ObjectEncryptedException( string message, Exception innerException, IDependencyObject obj )
            : base(message, innerException)
		{
			this.obj = obj;
		}

		/// <summary>
		/// Restores only the base exception state; obj is not set here.
		/// </summary>
		internal ObjectEncryptedException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}
		
		/// <summary>
		/// Gets the object that was encrypted.
		/// </summary>
		/// <value>The object that was encrypted.</value>
		public IDependencyObject Object
		{
			get
			{
				return this.obj;
			}
		}
	}

	/// <summary>
	/// Indicates that a general error occurred whilst loading objects if a local server.
	/// </summary>
	[Serializable]
	public class ObjectLoadException : DependencyLoadException, ISerializable
	{
        internal ObjectLoadException()
            : base()
        {
        }

		internal ObjectLoadException( string message )
            : base(message)
		{
		}

		internal ObjectLoadException( string message, Exception innerException )
            : base(message, innerException)
		{
		}
		
		internal ObjectLoadException( SerializationInfo info, StreamingContext context )
            : base(info, context)
		{
		}
	}
}
