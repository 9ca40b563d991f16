namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// A generator that marks a column the user leaves out of generation.
    /// </summary>
    public interface IUserIgnoredGenerator
    {
    }
}
