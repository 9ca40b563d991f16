using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationInvalidTypeException is thrown when a parameter of an unexpected type is 
	/// encountered when serializing or deserializing. For instance, if the SerializationProvider for a
	/// type is asked to serialize an instance of an object of a different type.
	/// </summary>
	[Serializable]
	public class SerializationInvalidTypeException : SerializationException {
		/// <summary>
		/// The keys name this class, so an instance never shares Data entries with
		/// SerializationNotSupportedException even though both expose Parameter and TypeName.
		/// </summary>
		private const string ParamNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidTypeException.ParamName";
		private const string TypeNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidTypeException.TypeName";

		/// <summary>
		/// Constructs a new SerializationInvalidTypeException. paramName is the name of the parameter,
		/// which caused this exception to be thrown. You can retrieve the name of the parameter using 
		/// Parameter. typeName is the name of the type, which caused this exception to be thrown. You
		/// can retrieve the name of the type using TypeName
		/// </summary>
		/// <param name="paramName">The name of the parameter causing this exception to be thrown.</param>
		/// <param name="typeName">The name of the type causing this exception to be thrown.</param>
		public SerializationInvalidTypeException(string paramName, string typeName) {
			// No constructor takes an inner exception; use SerializationException directly if one
			// is needed.
			TypeName = typeName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidTypeException. paramName is the name of the parameter,
		/// which caused this exception to be thrown. You can retrieve the name of the parameter using 
		/// Parameter. typeName is the name of the type, which caused this exception to be thrown. You
		/// can retrieve the name of the type using TypeName. It uses message as a brief description of
		/// the error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="paramName">The name of the parameter causing this exception to be thrown.</param>
		/// <param name="typeName">The name of the type causing this exception to be thrown.</param>
		public SerializationInvalidTypeException(string message, string paramName, string typeName) : base(message) {
			TypeName = typeName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidTypeException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationInvalidTypeException(SerializationInfo info, StreamingContext context) : base(info, context) {}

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
