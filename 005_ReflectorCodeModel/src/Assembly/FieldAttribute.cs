namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// Flag bits of a Field table row (ECMA-335 II.23.1.5).
	/// </summary>
	internal enum FieldAttribute
	{
		FieldAccessMask = 0x0007,
		Static = 0x0010,
		InitOnly = 0x0020,
		Literal = 0x0040,
		SpecialName = 0x0200,
		RuntimeSpecialName = 0x0400,
	}
}
