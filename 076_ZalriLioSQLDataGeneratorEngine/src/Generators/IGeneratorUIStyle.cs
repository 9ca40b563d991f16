namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Describes the types of generator UI required
    /// </summary>
    public interface IGeneratorUIStyle
    {
        /// <summary>
        /// Gets whether the custom generator UI defines its own copies of the Null Proportion, Unique Values and Seed Value controls
        /// </summary>
        UIGeneratorStyle UIGeneratorStyle { get; }
    }
}
