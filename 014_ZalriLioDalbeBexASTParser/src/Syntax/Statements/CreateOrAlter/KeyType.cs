/*
 * Kinds of key; Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum KeyType
	{
		Unknown,
		MasterKey,
		AsymmetricKey,
		SymmetricKey
	}
}
