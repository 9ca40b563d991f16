namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// A generator that fills a foreign-key column from the referenced table's values; offered only for foreign-key columns.
    /// </summary>
    public interface IGeneratorFKStyle
    {
    }
}
