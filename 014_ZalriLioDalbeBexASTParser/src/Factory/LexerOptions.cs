using System;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	/// <summary>
	/// parsing options to be specified when calling ParseFactory.CreateCommand()
	/// </summary>
	[Flags]
	public enum LexerOptions
	{
		/// <summary>
		/// Default options: QuotedIdentifiersOn | ExpectingGOsOn | AnsiNullsOn
		/// </summary>
		Defaults = QuotedIdentifiers|ExpectingGOs|AnsiNulls,
		/// <summary>
		/// Consider quoted identifiers (those enclosed in double quotes) to be Identifiers
		/// OFF is similar to ANSI_QUOTED_IDENTIFIERS OFF
		/// </summary>
		[ Obsolete("Please use QuotedIdentifiers instead", true) ]
		QuotedIdentifiersOn = 1,
		/// <summary>
		/// Consider quoted identifiers (those enclosed in double quotes) to be string literals
		/// Quoted identifiers must end in a single double quote.
		/// ON is like ANSI_QUOTED_IDENTIFIERS ON
		/// </summary>
		[ Obsolete("Please use ~QuotedIdentifiers instead", true) ]
		QuotedIdentifiersOff = ~QuotedIdentifiersOn,
		/// <summary>
		/// Used when parsing batches (it's the second token that we care about!)
		/// </summary>
		[ Obsolete("Please use ExpectingGOs instead", true) ]
		ExpectingGOsOn	= 2,
		/// <summary>
		/// Expecting no GOs - useful when editing individual commands
		/// </summary>
		[ Obsolete("Please use ~ExpectingGOs instead", true) ]
		ExpectingGOsOff = ~ExpectingGOsOn,
		/// <summary>
		/// Consider NULL to be a non-ansi null Identifier
		/// ON is true to ANSI NULLs
		/// </summary>
		[ Obsolete("Please use AnsiNulls instead", true) ]
		AnsiNullsOn = 4,
		/// <summary>
		/// Consider NULL to be an Ansi null
		/// OFF is true to NO ANSI NULLs
		/// </summary>
		[ Obsolete("Please use ~AnsiNulls instead", true) ]
		AnsiNullsOff = ~AnsiNullsOn,
        /// <summary>
        /// With QuotedIdentifiers Off, consider quoted identifiers (those enclosed in double quotes) to be Identifiers
        /// OFF is similar to ANSI_QUOTED_IDENTIFIERS OFF
        /// </summary>
        QuotedIdentifiers = 1,
        /// <summary>
        /// Used when parsing batches (it's the second token that we care about!) always enabled by the batch parser
        /// </summary>
        ExpectingGOs = 2,
        /// <summary>
        /// Consider NULL to be an Ansi null
        /// OFF is true to NO ANSI NULLs
        /// ON is true to ANSI NULLs
        /// </summary>
        AnsiNulls = 4
    }
}
