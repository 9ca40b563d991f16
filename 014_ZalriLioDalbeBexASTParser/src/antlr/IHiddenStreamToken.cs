/*
 * Extends IToken with links to the hidden tokens just before and just after it.
 */
namespace antlr
{
	public interface IHiddenStreamToken : IToken
	{
		IHiddenStreamToken getHiddenAfter();
		void setHiddenAfter(IHiddenStreamToken t);
		IHiddenStreamToken getHiddenBefore();
		void setHiddenBefore(IHiddenStreamToken t);
	}
}
