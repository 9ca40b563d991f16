using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    /// <summary>
    /// The settings panel of GeographyGenerator.
    /// </summary>
    public class GeographyGeneratorUI : GeneratorSettingsUI
    {
        public GeographyGeneratorUI(GeographyGenerator generator) : base(generator)
        {
        }
    }
}
