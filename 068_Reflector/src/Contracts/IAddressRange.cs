/*
 * A range given by an integer Offset and a start CodePosition, readable as Start or through
 * GetStartPoint.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface IAddressRange
    {
        int Offset { get; }
        CodePosition Start { get; }
        [SpecialName]
        CodePosition GetStartPoint();
    }
}
