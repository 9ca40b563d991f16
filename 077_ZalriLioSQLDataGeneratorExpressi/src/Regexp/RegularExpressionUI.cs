using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// The settings panel of RegexpGenerator.
    /// </summary>
    public class RegularExpressionUI : GeneratorSettingsUI
    {
        public RegularExpressionUI(RegexpGenerator generator) : base(generator)
        {
        }
    }
}
