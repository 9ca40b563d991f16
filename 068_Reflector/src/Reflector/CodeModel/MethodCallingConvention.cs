namespace Reflector.CodeModel
{
	/// <summary>
	/// Calling convention of a method signature, as its first byte holds it (header &amp; 0x0F).
	/// </summary>
	public enum MethodCallingConvention
	{
		Default = 0,
		VariableArguments = 5,
	}
}
