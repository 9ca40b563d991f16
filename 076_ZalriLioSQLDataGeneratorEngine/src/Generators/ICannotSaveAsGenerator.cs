namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Marks a generator whose settings can't be saved as a custom generator definition; the
    /// column details disable "Save as generator" for it.
    /// </summary>
    public interface ICannotSaveAsGenerator
    {
    }
}
