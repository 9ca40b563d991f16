using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationParameterConversionException is thrown when a parameter of a type, which is not yet 
	/// supported, is serialized or deserialized. 
	/// </summary>
	[Serializable]
	public class SerializationParameterConversionException : SerializationException {
		/// <summary>
		/// Keys are specific to this class, so its FileName entry is distinct from the one used by
		/// SerializationInvalidFileException.
		/// </summary>
		private const string ParamNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationParameterConversionException.ParamName";
		private const string FileNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationParameterConversionException.FileName";

		/// <summary>
		/// Constructs a new SerializationParameterConversionException. paramName is the name of the 
		/// parameter, which caused this exception to be thrown. You can retrieve the name of the 
		/// parameter using Parameter. fileName is the name of the file, which was being created during
		/// serialization or read during deserialization. You can retrieve the name of the file using
		/// FileName.
		/// </summary>
		/// <param name="paramName">The name of the parameter, which caused this exception to be thrown.</param>
		/// <param name="fileName">The file being created or read, when this exception was thrown.</param>
		public SerializationParameterConversionException(string paramName, string fileName) {
			// Both values are stored even when null; the getters then return null.
			FileName = fileName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationParameterConversionException. paramName is the name of the 
		/// parameter, which caused this exception to be thrown. You can retrieve the name of the 
		/// parameter using Parameter. fileName is the name of the file, which was being created during
		/// serialization or read during deserialization. You can retrieve the name of the file using
		/// FileName. It uses message as a brief description of the error. 
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="paramName">The name of the parameter, which caused this exception to be thrown.</param>
		/// <param name="fileName">The file being created or read, when this exception was thrown.</param>
		public SerializationParameterConversionException(string message, string paramName, string fileName)
				: base(message) {
			FileName = fileName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationParameterConversionException, which uses innerException as the 
		/// exception that caused this exception to be thrown. paramName is the name of the parameter, 
		/// which caused this exception to be thrown. You can retrieve the name of the parameter using 
		/// Parameter. fileName is the name of the file, which was being created during serialization or 
		/// read during deserialization. You can retrieve the name of the file using FileName. It uses 
		/// message as a brief description of the error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="paramName">The name of the parameter, which caused this exception to be thrown.</param>
		/// <param name="fileName">The file being created or read, when this exception was thrown.</param>
		/// <param name="innerException">The innerException</param>
		public SerializationParameterConversionException(string message, string paramName, string fileName, Exception innerException)
				: base(message, innerException) {
			FileName = fileName;
			Parameter = paramName;
		}

		/// <summary>
		/// Constructs a new SerializationParameterConversionException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationParameterConversionException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// Gets the name of the parameter, which caused this exception to be thrown.
		/// </summary>
		public string Parameter {
			get {
				// Data is an IDictionary, so a missing key reads as null and the cast to string
				// succeeds.
				return (string)Data[ParamNameKey];
			} 
			private set {
				Data[ParamNameKey] = value;
			}
		}

		/// <summary>
		/// Gets the file being created or read, when this exception was thrown.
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
