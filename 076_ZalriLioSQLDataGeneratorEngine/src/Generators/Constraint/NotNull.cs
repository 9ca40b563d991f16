/*
 * ValueSet whose only behaviour is printing itself as NON-NULL.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    internal class NotNull : ValueSet
    {
        public override string ToString()
        {
            return "NON-NULL";
        }
    }
}
