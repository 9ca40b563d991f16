/*
 * Type reference that carries an ArrayShape, exposed as Type, and an integer Index.
 */
namespace Contracts
{
    internal interface IIndexedTypeReference : ITypeReference2
    {
        ArrayShape Type { get; }
        int Index { get; }
    }
}
