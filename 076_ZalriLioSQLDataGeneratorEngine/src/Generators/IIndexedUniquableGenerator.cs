/*
 * Unique-capable generator exposing int and long value counts and a write-only index.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    internal interface IIndexedUniquableGenerator : IUniqueableGenerator
    {
        int Count { get; }
        long LongCount { get; }
        int Index { set; }
    }
}
