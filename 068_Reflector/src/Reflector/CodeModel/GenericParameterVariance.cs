/*
 * Generic parameter variance: none, covariant or contravariant.
 */
namespace Reflector.CodeModel
{
	public enum GenericParameterVariance
	{
		NonVariant = 0,
		Covariant = 1,
		Contravariant = 2,
	}
}
