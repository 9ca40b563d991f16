/*
 * Lets a generator allow NULLs and set their proportion.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public interface INullableGenerator
    {
        bool NullsAllowed { get; set; }
        float NullProportion { get; set; }
    }
}
