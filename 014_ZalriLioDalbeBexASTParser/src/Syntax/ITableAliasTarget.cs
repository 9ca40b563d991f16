/*
 * Lets a syntax node take a table alias together with the property that carries it.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	internal interface ITableAliasTarget
	{
		void ApplyAlias(Properties.TableAliasProperty prop, TableAlias alias);
	}
}
