/*
 * Lets callers read or set whether a generator's values must be unique.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public interface IUniqueableGenerator
    {
        bool Unique { get; set; }
    }
}
