/*
 * Address-dereference expression wrapping one settable inner expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
	public interface IAddressDereferenceExpression : IExpression, IHasIlOffset
	{
		IExpression Expression { get; set; }
	}
}
