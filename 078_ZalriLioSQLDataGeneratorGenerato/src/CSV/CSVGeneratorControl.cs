using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.CSV
{
    /// <summary>
    /// The settings panel of CSVColumnGenerator.
    /// </summary>
    public class CSVGeneratorControl : GeneratorSettingsUI
    {
        public CSVGeneratorControl(CSVColumnGenerator generator) : base(generator)
        {
        }
    }
}
