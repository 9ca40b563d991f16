/*
 * A tree node for an error, exposing the tokens it covers.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Metadata
{
	public interface IErrorNode : IBasicTreeNode
	{
		IEnumerable<IToken> Tokens { get; }
	}
}
