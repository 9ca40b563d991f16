using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationInvalidFileTypeException is thrown when the top level element contained in the
	/// serialization file has a type that doesn't match the expected type. This can happen when
	/// the Deserialize function is directed against a file written with an object of a different type.
	/// </summary>
	[Serializable]
	public class SerializationInvalidFileTypeException : SerializationInvalidFileException {
		/// <summary>
		/// Stored under a key separate from FileName's, so both values sit side by side in Data.
		/// </summary>
		private const string TypeNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidFileTypeException.TypeName";

		/// <summary>
		/// Constructs a new SerializationInvalidFileTypeException, which uses fileName as the name of
		/// the file, which caused this exception to be thrown. You can retrieve the name of the file 
		/// using FileName. typeName is the name of the type, which was found in the file, you can 
		/// retrieve this using TypeName.
		/// </summary>
		/// <param name="fileName">The name of the file, which caused this exception to be thrown.</param>
		/// <param name="typeName">The name of the type, which was found in the file.</param>
		public SerializationInvalidFileTypeException(string fileName, string typeName) : base(fileName) {
			// The file name is stored by the base constructor before the type name is added.
			TypeName = typeName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidFileTypeException, which uses fileName as the name of
		/// the file, which caused this exception to be thrown. You can retrieve the name of the file 
		/// using FileName. typeName is the name of the type, which was found in the file, you can 
		/// retrieve this using TypeName. It uses message as a brief description of the error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="fileName">The name of the file, which caused this exception to be thrown.</param>
		/// <param name="typeName">The name of the type, which was found in the file.</param>
		public SerializationInvalidFileTypeException(string message, string fileName, string typeName) : base(message, fileName) {
			TypeName = typeName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidFileTypeException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationInvalidFileTypeException(SerializationInfo info, StreamingContext context) : base(info, context) {}

		/// <summary>
		/// Gets the name of the type, which was found in the file, which caused this exception to be 
		/// thrown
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
