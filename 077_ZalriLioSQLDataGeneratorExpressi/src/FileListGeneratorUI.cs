using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators
{
    /// <summary>
    /// The settings panel of FileListGenerator.
    /// </summary>
    public class FileListGeneratorUI : GeneratorSettingsUI
    {
        public FileListGeneratorUI(FileListGenerator generator) : base(generator)
        {
        }
    }
}
