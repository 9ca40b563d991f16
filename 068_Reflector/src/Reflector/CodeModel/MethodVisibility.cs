namespace Reflector.CodeModel
{
	/// <summary>
	/// Method access, as the metadata flags hold it (flags &amp; 7).
	/// </summary>
	public enum MethodVisibility
	{
		PrivateScope = 0,
		Private = 1,
		FamilyAndAssembly = 2,
		Assembly = 3,
		Family = 4,
		FamilyOrAssembly = 5,
		Public = 6,
	}
}
