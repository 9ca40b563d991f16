using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
    /// <summary>
    /// The settings panel of DateTimeGeneratorBase.
    /// </summary>
    public class DateTimeUI : GeneratorSettingsUI
    {
        public DateTimeUI(DateTimeGeneratorBase generator) : base(generator)
        {
        }
    }
}
