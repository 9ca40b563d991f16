/*
 * Extends the ANTLR token stream with AnsiNulls and QuotedIdentifiers switches that callers can
 * read or change on the stream itself.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal interface ITokenStreamWithOptions
		: antlr.TokenStream
	{
		#region prototypes
		#region AnsiNulls
		Boolean AnsiNulls
		{
			set;
			get;
		}

		#endregion
		#region QuotedIdentifiers
		Boolean QuotedIdentifiers
		{
			set;
			get;
		}
		#endregion
		#endregion
	}
}
