/*
 * Assembly hash algorithm, with None as zero and fixed codes for the others.
 */
namespace Reflector.CodeModel
{
	public enum HashAlgorithm
	{
		None = 0,
		MD5 = 32771,
		SHA1 = 32772,
	}
}
