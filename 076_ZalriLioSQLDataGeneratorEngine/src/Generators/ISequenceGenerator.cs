/*
 * Switches a generator to sequence mode, with an increment of its value type.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public interface ISequenceGenerator<TType>
    {
        bool UseSequence { get; set; }
        TType Increment { get; set; }
    }
}
