/*
 * Shapes a distribution generator can take: uniform, normal or exponential.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public enum StyleOfDistribution
    {
        Uniform,
        Normal,
        Exponential
    }
}
