/*
 * Gives a candidate Start and End positions and a way to assign its tokens.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ICandidateWithTokenRange
	{
		int Start { get; }
		int End { get; }

		void SetTokens(IEnumerable<IToken> tokens);
	}
}
