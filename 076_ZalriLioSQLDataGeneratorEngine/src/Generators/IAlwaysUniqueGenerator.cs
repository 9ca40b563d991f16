namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// A generator whose values are always unique, so it is offered for unique columns.
    /// </summary>
    public interface IAlwaysUniqueGenerator
    {
    }
}
