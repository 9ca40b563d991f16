namespace Reflector.CodeModel.Memory
{
	/// <summary>
	/// The texts the in-memory code model writes in its ToString methods and exception messages
	/// (the texts 005_ReflectorCodeModel's copies of the same classes write in place).
	/// </summary>
	internal static class Resources
	{
		internal const string TypeCannotBeConvertedToValueType = "Unable to set value type of type declaration.";
		internal const string TypeIsNotGenericInstance = "Unable to set generic type of type declaration.";
		internal const string NestedGenericTypesAreNotSupported = "Unable to get nested types of type instance declaration.";
		internal const string Comma = ",";
		internal const string CommaSpace = ", ";
		internal const string GenericPrefix = "<";
		internal const string GenericSuffix = ">";
		internal const string Try = "try";
		internal const string CatchClause = "catch";
		internal const string SpaceDeclaration = " ";
		internal const string Fault = "fault";
		internal const string Finally = "finally";
	}
}
