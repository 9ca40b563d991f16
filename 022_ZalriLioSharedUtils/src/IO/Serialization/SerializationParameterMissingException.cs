using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// The SerializationParameterMissingException is thrown when a property is missing from the XML
	/// document. You can get the parameter name via the Parameter property, and the name of the file 
	/// in which it was being created via the FileName property.
	/// </summary>
	[Serializable]
	public class SerializationParameterMissingException : SerializationException {
		/// <summary>
		/// Keys are derived from this class's full name and must stay stable so existing serialized
		/// exceptions still restore their values.
		/// </summary>
		private const string ParamNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationParameterMissingException.ParamName";
		private const string FileNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationParameterMissingException.FileName";
		/// <summary>
		/// Construct a new SerializationParameterMissingException
		/// </summary>
		/// <param name="fileName">The file in which the parameter was being serialized.</param>
		/// <param name="parameter">The name of the missing parameter.</param>
		public SerializationParameterMissingException(string fileName, string parameter) {
			// The argument order is file name first, then parameter, unlike
			// SerializationParameterConversionException.
			FileName = fileName;
			Parameter = parameter;
		}

		/// <summary>
		/// Construct a new SerializationParameterMissingException
		/// </summary>
		/// <param name="message">A brief description of the exception.</param>
		/// <param name="fileName">The file in which the parameter was being serialized.</param>
		/// <param name="parameter">The name of the missing parameter.</param>
		public SerializationParameterMissingException(string message, string fileName, string parameter)
				: base(message) {
			FileName = fileName;
			Parameter = parameter;
		}

		/// <summary>
		/// Constructs a new SerializationParameterMissingException which uses info and context
		/// to deserialize the SerializationParameterMissingException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationParameterMissingException(SerializationInfo info, StreamingContext context) : base(info, context) { }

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
		/// Gets the name of the file in which a parameter was being serialized at the time this
		/// exception was thrown.
		/// </summary>
		public string FileName {
			get {
				return (string)Data[FileNameKey];
			} 
			private set {
				Data[FileNameKey] = value;
			}
		}
	}
}
