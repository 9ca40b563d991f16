/*
 * Address-out expression wrapping one settable inner expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
	public interface IAddressOutExpression : IExpression, IHasIlOffset
	{
		IExpression Expression { get; set; }
	}
}
