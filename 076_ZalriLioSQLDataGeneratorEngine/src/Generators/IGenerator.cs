using System.Collections;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Untyped enumerator for per-column values. Its documented contract is that it never returns.
    /// </summary>
    public interface IGenerator
    {
        /// <summary>
        /// The method which allows the engine to get values from the generator,
        /// this should be implemented using the <code>yield return</code> statement.
        /// </summary>
        /// <param name="session">The <code>GeneratorSession</code> it should refresh its data from.</param>
        /// <returns>Never returns.</returns>
        IEnumerator GetEnumerator(GenerationSession session);
    }

    /// <summary>
    /// Produces whole rows rather than single column values.
    /// </summary>
    public interface ITableGenerator
    {
        /// <summary>
        /// Returns the GetEnumerator method used to return data.
        /// </summary>
        /// <param name="session">The <code>GenerationSession</code> the enumerator should refresh its data from.</param>
        /// <returns>IEnumerator type that generates rows of data.</returns>
        System.Collections.Generic.IEnumerator<System.Data.IDataRecord> GetEnumerator(GenerationSession session);


    }
}
