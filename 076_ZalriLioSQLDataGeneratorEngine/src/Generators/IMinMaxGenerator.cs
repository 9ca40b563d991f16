namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Interface that allows the controller or engine to set the min and max
    /// values of a generator.
    /// </summary>
    /// <typeparam name="T">The data type of the generator generates</typeparam>
    public interface IMinMaxGenerator<T>
    {
        /// <summary>
        /// The minimum value the generator can generate.
        /// </summary>
        T MinValue { get; set; }

        /// <summary>
        /// The maximum value the generator can generate
        /// </summary>
        T MaxValue { get; set; }
    }
}
