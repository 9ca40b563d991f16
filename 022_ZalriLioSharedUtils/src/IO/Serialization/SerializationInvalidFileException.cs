using System;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.IO.Serialization {
	/// <summary>
	/// SerializationInvalidFileException is thrown when there is a problem with the form or
	/// existence of the serialization file, which was passed to the Deserialize function. The 
	/// serialization file may be missing, empty or have invalid content, such as an invalid version
	/// preamble.
	/// </summary>
	[Serializable]
	public class SerializationInvalidFileException : SerializationException {
		/// <summary>
		/// Values are held in Exception.Data rather than in fields, so they travel with the base
		/// class serialization; the protected constructor needs no extra code to restore them. The
		/// key carries the full class name so it does not collide with entries added by other code.
		/// </summary>
		private const string FileNameKey = "ZalriLio.Shared.Utils.IO.Serialization.SerializationInvalidFileException.FileName";

		/// <summary>
		/// Constructs a new SerializationInvalidFileException, which uses fileName as the name of the
		/// file, which caused this exception to be thrown. You can retrieve the name of the file using
		/// FileName
		/// </summary>
		/// <param name="fileName">The name of the file, which caused this exception to be thrown. </param>
		public SerializationInvalidFileException(string fileName) {
			// The constructor without a message leaves the base class default message.
			FileName = fileName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidFileException, which uses fileName as the name of the
		/// file, which caused this exception to be thrown. You can retrieve the name of the file using
		/// FileName. It uses message as a brief description of the error.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="fileName">The name of the file, which caused this exception to be thrown. </param>
		public SerializationInvalidFileException(string message, string fileName) : base(message) {
			FileName = fileName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidFileException, which uses fileName as the name of the
		/// file, which caused this exception to be thrown. You can retrieve the name of the file using
		/// FileName. It uses message as a brief description of the error, and innerException as the
		/// exception, which caused this exception to be thrown.
		/// </summary>
		/// <param name="message">A brief description of the error.</param>
		/// <param name="fileName">The name of the file, which caused this exception to be thrown. </param>
		/// <param name="innerException">The innerException</param>
		public SerializationInvalidFileException(string message, string fileName, Exception innerException) :
				base(message, innerException) {
			FileName = fileName;
		}

		/// <summary>
		/// Constructs a new SerializationInvalidFileException
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SerializationInvalidFileException(SerializationInfo info, StreamingContext context) : base(info, context) {}

		/// <summary>
		/// Gets the name of the file, which caused this exception to be thrown
		/// </summary>
		public string FileName {
			get {
				// Returns null when the key was never set, such as for a null file name.
				return (string)Data[FileNameKey];
			} 
			private set {
				Data[FileNameKey] = value;
			}
		}

	}
}
