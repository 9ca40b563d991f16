/*
 * Parameter record with a name, FieldAttributes flags and an integer index from GetIndex.
 */
namespace Contracts
{
    using System.Reflection;
    using System.Runtime.CompilerServices;

    internal interface IParameterInfo
    {
        string Name { get; }
        FieldAttributes Attributes { get; }
        [SpecialName]
        int GetIndex();
    }
}
