using System;

namespace ZalriLio.SQLDataCompare.Common
{
	/// <summary>
	/// Summary description for ExportException.
	/// </summary>
	public class ExportException : ApplicationException
	{
		///<summary>
		///Default constructor
		///</summary>
		public ExportException() : this(null, null)
		{
		}

		///<summary>
		///Processed an ExportException
		///</summary>
		///<param name="message">Message associated with the Exception</param>
		public ExportException(string message) : this(message, null)
		{
		}

		///<summary>
		///Processes an ExportException
		///</summary>
		///<param name="message">Message associated with the Exception</param>
		///<param name="exception">Exception that preceded this one</param>
		public ExportException(string message, Exception exception) : base(message, exception)
		{
		}	
	}
}
