/*
 * Exception raised for packaging failures, carrying a message and optionally the error that caused
 * it.
 */
using System;

namespace ZalriLio.SQLPackager.Engine
{
	public class PackagerException : Exception
	{
		public PackagerException() :
			base()
		{
		}

		public PackagerException(string message) :
			base(message)
		{
		}

		public PackagerException(string message, Exception innerException) :
			base(message, innerException)
		{
		}
	}
}
