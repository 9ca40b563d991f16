namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Marks a generator that must not be restarted (GeneratorWrapper.CanRestart is false for it).
    /// </summary>
    public interface IDoNotRestartGenerator
    {
    }
}
