using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Custom generators which return error information to the user need to implement this interface
    /// </summary>
    public interface IErrorsAndWarnings
    {
        /// <summary>
        /// Calculate IEnumerable that the generator has about the columns its being used on.
        /// This can include errors and warnings.
        /// </summary>
        /// <returns>IEnumerable of GeneratorMessages that the generator has about the project.</returns>
        System.Collections.Generic.IEnumerable<GeneratorMessage> GetMessages();
    }
}
