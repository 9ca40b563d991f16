/*
 * A tree node that also exposes an associated SQL grammar.
 */
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Metadata
{
	public interface IBasicTreeNodeWithGrammar : IBasicTreeNode
	{
		ISqlGrammar Grammar { get; }
	}
}
