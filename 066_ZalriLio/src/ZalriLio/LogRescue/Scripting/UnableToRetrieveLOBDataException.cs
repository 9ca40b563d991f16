using System;
using System.ComponentModel;

namespace ZalriLio.LogRescue.Scripting
{
	/// <summary>
	/// Indicates a problem obtaining LOB data from LogRescue Engine.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class UnableToRetrieveLOBDataException : SqlScriptException
	{
		private Column column;

		/// <summary>
		/// Creates a new instance of the <see cref="UnableToRetrieveLOBDataException"/> class .
		/// </summary>
		internal UnableToRetrieveLOBDataException(Column column):base()
		{
			this.column = column;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="UnableToRetrieveLOBDataException"/> class with
		/// a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		internal UnableToRetrieveLOBDataException(Column column, string message):base(message)
		{
			this.column = column;
		}
  
		/// <summary>
		/// Creates a new instance of the <see cref="UnableToRetrieveLOBDataException"/> class with
		/// a specified error message and a reference to the inner exception that is the cause of 
		/// this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="cause">The exception that is the cause of the current exception. If the
		/// <paramref name="cause"/> is a null reference, the current exception is raised in a catch block
		/// that handles the inner exception. </param>
		internal UnableToRetrieveLOBDataException(Column column, string message, Exception cause):base(message, cause)
		{
			this.column = column;
		}

		internal Column Column
		{
			get { return column; }
		}
	}
}
