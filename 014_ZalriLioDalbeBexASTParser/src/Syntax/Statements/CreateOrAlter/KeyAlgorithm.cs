/*
 * Key algorithms; Unknown (0) and NotSpecified (1) come first.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum KeyAlgorithm
	{
		Unknown,
		NotSpecified,
		Des,
		TripleDes,
		Rc2,
		Rc4,
		DesX,
		Aes128,
		Aes192,
		Aes256,
		Rsa512,
		Rsa1024,
		Rsa2048,
	}
}
