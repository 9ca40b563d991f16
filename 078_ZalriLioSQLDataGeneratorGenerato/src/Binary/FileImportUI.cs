using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.Binary
{
    /// <summary>
    /// The settings panel of FileImportGenerator.
    /// </summary>
    public class FileImportUI : GeneratorSettingsUI
    {
        public FileImportUI(FileImportGenerator generator) : base(generator)
        {
        }
    }
}
