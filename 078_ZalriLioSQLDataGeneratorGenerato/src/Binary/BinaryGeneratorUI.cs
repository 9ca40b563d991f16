using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.Binary
{
    /// <summary>
    /// The settings panel of BinaryGenerator.
    /// </summary>
    public class BinaryGeneratorUI : GeneratorSettingsUI
    {
        public BinaryGeneratorUI(BinaryGenerator generator) : base(generator)
        {
        }
    }
}
