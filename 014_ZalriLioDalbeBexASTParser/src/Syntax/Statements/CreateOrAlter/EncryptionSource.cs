/*
 * Where key material comes from; Unknown is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum EncryptionSource
	{
		Unknown,
		File,
		ExecutableFile,
		Assembly,
		GenerateKey
	}
}
