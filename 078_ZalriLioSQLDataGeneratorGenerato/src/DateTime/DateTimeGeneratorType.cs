/*
 * Lists three date generation modes, numbered zero to two: MinMax, Now, NowUtc.
 */
namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
    public enum DateTimeGeneratorType
    {
        MinMax = 0,
        Now = 1,
        NowUtc = 2,
    }
}
