/*
 * Two small contracts: visiting AST nodes, and pulling tokens one at a time.
 */
namespace antlr
{
	public interface ASTVisitor
	{
		void visit(antlr.collections.AST node);
	}
	public interface TokenStream
	{
		IToken nextToken();
	}
}
