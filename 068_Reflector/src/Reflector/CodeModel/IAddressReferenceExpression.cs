/*
 * Address-reference expression wrapping one settable inner expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
	public interface IAddressReferenceExpression : IExpression, IHasIlOffset
	{
		IExpression Expression { get; set; }
	}
}
