/*
 * Another empty ValueSet subclass, told apart from the others only by type.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class None : ValueSet
    {

    }
}
