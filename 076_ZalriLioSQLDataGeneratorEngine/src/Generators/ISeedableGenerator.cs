/*
 * Exposes a generator's integer seed for reading and setting.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public interface ISeedableGenerator
    {
        int Seed { get; set; }
    }
}
