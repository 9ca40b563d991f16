namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// Flag bits of a GenericParam table row (ECMA-335 II.23.1.7).
	/// </summary>
	internal enum GenericParamAttributes
	{
		VarianceMask = 0x0003,
		ReferenceTypeConstraint = 0x0004,
		NonNullableValueTypeConstraint = 0x0008,
		DefaultConstructorConstraint = 0x0010,
	}
}
