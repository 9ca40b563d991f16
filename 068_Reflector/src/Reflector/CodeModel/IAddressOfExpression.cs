/*
 * Address-of expression wrapping one settable inner expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IAddressOfExpression : IExpression, IHasIlOffset
    {
    	IExpression Expression { get; set; }
    }
}
