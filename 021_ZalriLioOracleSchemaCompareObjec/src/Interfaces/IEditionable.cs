/*
 * A single editionable flag, tagged ComparisonType.Parent, for objects that take it in.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IEditionable
    {
        [Comparison(ComparisonType.Parent)] bool Editionable { get; }
    }
}
