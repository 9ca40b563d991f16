/*
 * Field visibility levels numbered zero to six, from PrivateScope to Public.
 */
namespace Reflector.CodeModel
{
	public enum FieldVisibility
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
