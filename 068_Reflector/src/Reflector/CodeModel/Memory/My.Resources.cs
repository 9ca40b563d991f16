namespace My.Resources
{
	/// <summary>
	/// Exception texts of the in-memory code model (as 005_ReflectorCodeModel's copies of the same
	/// classes write them in place).
	/// </summary>
	internal static class Strings
	{
		internal const string ArgumentTypeNotSupported = "Argument must be method reference.";
	}

	/// <summary>
	/// Texts the in-memory expressions write in their ToString methods.
	/// </summary>
	internal static class CodeModelMemory
	{
		internal const string GetMethodName = "methodof(";
	}
}
