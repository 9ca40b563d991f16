/*
 * Local variable view that combines field data and a token with a slot, flags, an Identifier, and
 * lookup of another local by name.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface ILocalVariable : IFieldInfo, IHasToken
    {
        ILocalVariable GetLocalByName(string name);
        [SpecialName]
        int GetSlot();
        [SpecialName]
        int GetFlags();
        int Identifier { get; }
    }
}
