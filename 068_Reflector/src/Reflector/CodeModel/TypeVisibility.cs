namespace Reflector.CodeModel
{
	/// <summary>
	/// Type access, as the metadata flags hold it (flags &amp; 7).
	/// </summary>
	public enum TypeVisibility
	{
		Private = 0,
		Public = 1,
		NestedPublic = 2,
		NestedPrivate = 3,
		NestedFamily = 4,
		NestedAssembly = 5,
		NestedFamilyAndAssembly = 6,
		NestedFamilyOrAssembly = 7,
	}
}
