using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.List
{
    /// <summary>
    /// The settings panel of WeightedListGenerator.
    /// </summary>
    public class WeightedListUI : GeneratorSettingsUI
    {
        public WeightedListUI(WeightedListGenerator generator) : base(generator)
        {
        }
    }
}
