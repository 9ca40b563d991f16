/*
 * ValueSet whose only behaviour is printing itself as NULL.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class Null : ValueSet
    {
        public override string ToString()
        {
            return "NULL";
        }
    }
}
