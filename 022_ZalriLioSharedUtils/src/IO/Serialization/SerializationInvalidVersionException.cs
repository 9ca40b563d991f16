using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationInvalidVersionException is thrown when an object is being deserialized and 
	/// the version doesn't match the current version of the serialization code.
	/// </summary>
	[Serializable]
	public class SerializationInvalidVersionException : SerializationException {
		/// <summary>
		/// Each of the three values has its own key under this class's name; all three are restored
		/// with the exception through the base serialization constructor.
		/// </summary>
		private const string ParamNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidVersionException.ParamName";
		private const string TypeNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidVersionException.TypeName";
		private const string VersionKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidVersionException.Version";

		/// <summary>
		/// Constructs a new SerializationInvalidVersionException. paramName is the name of the 
		/// parameter, which caused this exception to be thrown. You can retrieve the name of the 
		/// parameter using Parameter. typeName is the name of the type, which caused this exception to 
		/// be thrown and version is the version of the type, which caused this exception to be thrown. 
		/// You can retrieve the version of the type, using Version and you can retrieve the name of the 
		/// type using TypeName.
		/// </summary>
		/// <param name="paramName">The name of the parameter causing this exception to be thrown.</param>
		/// <param name="typeName">The name of the type causing this exception to be thrown.</param>
		/// <param name="version"> The version of the type causing this exception to be thrown.</param>
		public SerializationInvalidVersionException(string paramName, string typeName, string version) {
			// The version is kept as a string, so no format is imposed on it.
			TypeName = typeName;
			Parameter = paramName;
			Version = version;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidVersionException. paramName is the name of the 
		/// parameter, which caused this exception to be thrown. You can retrieve the name of the 
		/// parameter using Parameter. typeName is the name of the type, which caused this exception to 
		/// be thrown and version is the version of the type, which caused this exception to be thrown. 
		/// You can retrieve the version of the type, using Version and you can retrieve the name of the 
		/// type using TypeName. It uses message as a brief description of the error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="paramName">The name of the parameter causing this exception to be thrown.</param>
		/// <param name="typeName">The name of the type causing this exception to be thrown.</param>
		/// <param name="version"> The version of the type causing this exception to be thrown.</param>
		public SerializationInvalidVersionException(string message, string paramName, string typeName, string version)
				: base(message) {
			TypeName = typeName;
			Parameter = paramName;
			Version = version;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidVersionException. paramName is the name of the 
		/// parameter, which caused this exception to be thrown. You can retrieve the name of the 
		/// parameter using Parameter. typeName is the name of the type, which caused this exception to 
		/// be thrown and version is the version of the type, which caused this exception to be thrown. 
		/// You can retrieve the version of the type, using Version and you can retrieve the name of the 
		/// type using TypeName. It uses message as a brief description of the error, and innerException
		/// as the exception, which caused this exception to be thrown.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="paramName">The name of the parameter causing this exception to be thrown.</param>
		/// <param name="typeName">The name of the type causing this exception to be thrown.</param>
		/// <param name="version"> The version of the type causing this exception to be thrown.</param>
		/// <param name="innerException">The innerException</param>
		public SerializationInvalidVersionException(string message, string paramName, string typeName,
				string version, Exception innerException) : base(message, innerException) {
			TypeName = typeName;
			Parameter = paramName;
			Version = version;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidVersionException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationInvalidVersionException(SerializationInfo info, StreamingContext context)
				: base(info, context) {}

		/// <summary>
		/// Gets the version of the type causing this exception to be thrown
		/// </summary>
		public string Version {
			get {
				// Returns null when no version was given.
				return (string)Data[VersionKey];
			} 
			private set {
				Data[VersionKey] = value;
			}
		}

		/// <summary>
		/// Gets the name of the parameter causing this exception to be thrown
		/// </summary>
		public string Parameter {
			get {
				return (string)Data[ParamNameKey];
			} 
			private set {
				Data[ParamNameKey] = value;
			}
		}

		/// <summary>
		/// Gets the name of the type causing this exception to be thrown
		/// </summary>
		public string TypeName {
			get {
				return (string)Data[TypeNameKey];
			} 
			private set {
				Data[TypeNameKey] = value;
			}
		}
	}
}
