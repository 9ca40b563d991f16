/*
 * Lists three date comparison kinds, numbered zero to two: GreaterThan, LessThan, EqualTo.
 */
namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
    public enum DateConstraintType
    {
        GreaterThan = 0,
        LessThan = 1,
        EqualTo = 2,
    }
}
