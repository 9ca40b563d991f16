namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// A generator which changes it's shape depending on settings.
    /// </summary>
    /// <typeparam name="TType">The type of data the generator generators.</typeparam>
    public interface IDistributionGenerator<TType> : IMinMaxGenerator<TType>
    {
        /// <summary>
        /// Returns or sets the shape of the Distribution.
        /// </summary>
        StyleOfDistribution StyleOfDistribution { get; set; }

        /// <summary>
        /// Gets or sets the average of the distribution. This is the "wide" average, not the average of the data generated
        /// This can differ, specifically in Exponential Generators.
        /// </summary>
        TType Average { get; set; }

        /// <summary>
        /// Gets or sets the deviation for the generator. This behaves differently depending on the distribution type.
        /// In <code>StyleOfDistribution.Normal</code> this is the standard deviation, in  <code>StyleOfDistribution.Exponential</code>
        /// all data will have deviation * 2 + minvalue added to it
        /// </summary>
        TType Deviation { get; set; }
    }
}
