using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationNotSupportedException is thrown when a type is used, which does not support 
	/// serialization.
	/// </summary>
	[Serializable]
	public class SerializationNotSupportedException : SerializationException {
		/// <summary>
		/// Keys include this class's name, so its Parameter and TypeName entries do not collide
		/// with those of the sibling exceptions.
		/// </summary>
		private const string ParamNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationNotSupportedException.ParamName";
		private const string TypeNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationNotSupportedException.TypeName";

		/// <summary>
		/// Constructs a new SerializationNotSupportedException. paramName is the name of the parameter,
		/// which is of the unsupported type. You can retrieve the name of the parameter using 
		/// Parameter. typeName is the name of the type, which caused this exception to be thrown. You
		/// can retrieve the name of the type using TypeName
		/// </summary>
		/// <param name="paramName">The name of the parameter</param>
		/// <param name="typeName">The name of the unsupported type</param>
		public SerializationNotSupportedException(string paramName, string typeName) {
			// Each property setter writes one Data entry; order does not matter because the keys
			// differ.
			TypeName = typeName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationNotSupportedException. paramName is the name of the parameter,
		/// which is of the unsupported type. You can retrieve the name of the parameter using 
		/// Parameter. typeName is the name of the type, which caused this exception to be thrown. You
		/// can retrieve the name of the type using TypeName. It uses message as a brief description of
		/// the error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="paramName">The name of the parameter</param>
		/// <param name="typeName">The name of the unsupported type</param>
		public SerializationNotSupportedException(string message, string paramName, string typeName) :
				base(message) {
			TypeName = typeName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationNotSupportedException.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context) {}

		/// <summary>
		/// Gets the name of the parameter.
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
		/// Gets the name of the unsupported type.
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
