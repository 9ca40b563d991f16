namespace ZalriLio.SQLDataGenerator.Engine.Generators.Manager
{
    /// <summary>
    /// A generator factory whose generators are bound to particular columns: the manager keeps it apart from the standard factories and asks it only for bound generators.
    /// </summary>
    public interface IBoundGeneratorFactory
    {
    }
}
