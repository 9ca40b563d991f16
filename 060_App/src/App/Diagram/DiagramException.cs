/*
 * Internal exception type derived from ApplicationException, optionally carrying a message and an
 * inner exception.
 */
using System;
namespace App.Diagram
{
	internal class DiagramException : ApplicationException
	{
		public DiagramException()
		{
		}

		public DiagramException(string m) : base(m)
		{
		}

		public DiagramException(string m, Exception ex) : base(m, ex)
		{
		}
	}
}
