using System;

namespace ZalriLio.SQL.Shared
{
	/// <summary>
	/// Base exception class for problems encountered converting objects to and from serialized documents.
	/// </summary>
	public class SerialializationException : ApplicationException
	{
		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationException" /> class.
		/// </summary>
		public SerialializationException() {}

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationException" /> class.
		/// </summary>
		public SerialializationException(string message, Exception inner) : base(message, inner) {}
	}

	/// <summary>
	/// The file being deserialized is not supported.
	/// </summary>
	public class SerialializationInvalidFileException : SerialializationException
	{
		private string _fileName;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationInvalidFileException" /> class.
		/// </summary>
		public SerialializationInvalidFileException(string message, string fileName, Exception inner) : base(message, inner)
		{
			// The file name is kept as passed; it may be null.
			_fileName = fileName;
		}


		/// <summary>
		/// Gets the file name.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get
			{
				return _fileName;
			}
		}
	}

	/// <summary>
	/// The file being deserialized is not supported.
	/// </summary>
	public class SerialializationInvalidFileTypeException : SerialializationInvalidFileException
	{
		private string _typename;
		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationInvalidFileTypeException" /> class.
		/// </summary>
		public SerialializationInvalidFileTypeException(string message, string fileName, string typename) : base(message, fileName, null)
		{
			// A file-type mismatch never carries an inner exception.
			_typename = typename;	
		}

		/// <summary>
		/// Gets the name of the type.
		/// </summary>
		/// <value>The name of the type.</value>
		public string TypeName
		{
			get
			{
				return _typename;
			}
		}
	}

	/// <summary>
	/// Custom ParameterConversionException thrown when a value being read from xml cannot
	/// be converted to its proper object type.
	/// </summary>
	public class SerialializationParameterConversionException : SerialializationException
	{
		private string	_param;
		private string _fileName;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationParameterConversionException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="paramName">The name of the element that caused the exception.</param><param name="fileName"></param>
		/// <param name="inner"></param>
		/// <returns>N/A</returns>
		public SerialializationParameterConversionException(string message, string paramName, string fileName, Exception inner) : base(message, inner)
		{
			_fileName = fileName;
			// Parameter is the name of the element whose value could not be converted; the inner
			// exception holds the cause of the conversion failure.
			_param = paramName;
		}

		/// <summary>
		/// Gets the param.
		/// </summary>
		/// <value>The param.</value>
		public string Parameter
		{
			get
			{
				return _param;
			}
		}

		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get
			{
				return _fileName;
			}
		}
	}

	/// <summary>
	/// Exception thrown when an attempt has been made to serialize an unknown type.
	/// </summary>
	public class SerialializationNotSupportedException : SerialializationException
	{
		private string	_param;
		private string	_type;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationNotSupportedException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="paramName">The name of the element that caused the exception.</param><param name="typeName"></param>
		/// <returns>N/A</returns>
		public SerialializationNotSupportedException(string message, string paramName, string typeName) : base(message, null)
		{
			// Raised for unknown types while writing, so there is no inner exception and no file
			// name.
			_type = typeName;
			_param = paramName;
		}

		/// <summary>
		/// Gets the param.
		/// </summary>
		/// <value>The param.</value>
		public string Parameter
		{
			get
			{
				return _param;
			}
		}

		/// <summary>
		/// Gets the name of the type.
		/// </summary>
		/// <value>The name of the type.</value>
		public string TypeName
		{
			get
			{
				return _type;
			}
		}
	}

	/// <summary>
	/// Custom Invalid Type Exception thrown when a network type object or subclass
	/// is not a supported network type
	/// </summary>
	public class SerialializationInvalidTypeException : SerialializationException
	{
		private string	_param;
		private string	_type;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationInvalidTypeException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="paramName">The name of the element that caused the exception.</param><param name="typeName"></param>
		/// <returns>N/A</returns>
		public SerialializationInvalidTypeException(string message, string paramName, string typeName) : base(message, null)
		{
			// Same fields as SerialializationNotSupportedException, but it marks a type that is
			// recognised and not accepted, rather than one that is unknown.
			_type = typeName;
			_param = paramName;
		}

		/// <summary>
		/// Gets the param.
		/// </summary>
		/// <value>The param.</value>
		public string Parameter
		{
			get
			{
				return _param;
			}
		}

		/// <summary>
		/// Gets the name of the type.
		/// </summary>
		/// <value>The name of the type.</value>
		public string TypeName
		{
			get
			{
				return _type;
			}
		}
	}

	/// <summary>
	/// Custom Invalid Version Exception thrown when a network version doesn't match the 
	/// expected version
	/// </summary>
	public class SerialializationInvalidVersionException : SerialializationException
	{
		private string	_param;
		private string	_type;
		private string	_ver;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationInvalidVersionException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="paramName">The name of the element that caused the exception.</param><param name="typeName"></param><param name="version"></param><param name="inner"></param>
		/// <returns>N/A</returns>
		public SerialializationInvalidVersionException(string message, string paramName, string typeName, string version, Exception inner) : base(message, inner)
		{
			_type = typeName;
			_param = paramName;
			// The version is kept as a string, exactly as read, so nothing is parsed while
			// building the exception.
			_ver = version;
		}

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationInvalidVersionException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="typeName"></param><param name="paramName">The name of the element that caused the exception.</param><param name="version"></param>
		/// <returns>N/A</returns>
		public SerialializationInvalidVersionException(string message, string paramName, string typeName, string version) : this(message, paramName, typeName, version, null)
		{
		}

		/// <summary>
		/// Gets the ver.
		/// </summary>
		/// <value>The ver.</value>
		public string Version
		{
			get
			{
				return _ver;
			}
		}

		/// <summary>
		/// Gets the param.
		/// </summary>
		/// <value>The param.</value>
		public string Parameter
		{
			get
			{
				return _param;
			}
		}

		/// <summary>
		/// Gets the name of the type.
		/// </summary>
		/// <value>The name of the type.</value>
		public string TypeName
		{
			get
			{
				return _type;
			}
		}
	}

	/// <summary>
	/// Custom exception thrown when a parameter is missing from a serialized object.
	/// </summary>
	public class SerialializationParameterMissingException : SerialializationException
	{
		private string _fileName;
		private string	_param;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationParameterMissingException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="fileName"></param><param name="parameter"></param>
		/// <returns>N/A</returns>
		public SerialializationParameterMissingException(string message, string fileName, string parameter) : base(message, null)
		{
			// A missing parameter means the element is absent from the file;
			// SerialializationParameterEmptyException covers an element that is present but empty.
			_fileName = fileName;
			_param = parameter;
		}

		/// <summary>
		/// Gets the param.
		/// </summary>
		/// <value>The param.</value>
		public string Parameter
		{
			get
			{
				return _param;
			}
		}

		/// <summary>
		/// Gets the filename.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get
			{
				return _fileName;
			}
		}
	}

	/// <summary>
	/// Custom exception thrown when an xml element is null in a serialized file.
	/// </summary>
	public class SerialializationParameterEmptyException : SerialializationException
	{
		private string _fileName;
		private string	_param;

		/// <summary>
		/// Initializes an instance of the <see cref="SerialializationParameterEmptyException" /> class.
		/// 
		/// </summary>
		/// <param name="message">A human-readable message describing the exception.</param><param name="fileName"></param><param name="parameter"></param>
		/// <returns>N/A</returns>
		public SerialializationParameterEmptyException(string message, string fileName, string parameter) : base(message, null)
		{
			// Same shape as SerialializationParameterMissingException; the distinction between the
			// two is carried by the type alone.
			_fileName = fileName;
			_param = parameter;
		}

		/// <summary>
		/// Gets the param.
		/// </summary>
		/// <value>The param.</value>
		public string Parameter
		{
			get
			{
				return _param;
			}
		}

		/// <summary>
		/// Gets the filename.
		/// </summary>
		/// <value>The name of the file.</value>
		public string FileName
		{
			get
			{
				return _fileName;
			}
		}
	}
}
