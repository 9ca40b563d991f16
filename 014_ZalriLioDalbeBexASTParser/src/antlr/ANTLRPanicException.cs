/*
 * Serializable subclass of ANTLRException that adds no members and forwards the same three
 * constructor forms.
 */
using System;
namespace antlr
{
	[Serializable()]
	public class ANTLRPanicException : ANTLRException
	{
		public ANTLRPanicException() { }

		public ANTLRPanicException(string s)
			: base(s)
		{
		}

		public ANTLRPanicException(string s, Exception inner)
			: base(s, inner)
		{
		}
	}
}
