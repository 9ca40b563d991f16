using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    /// <summary>
    /// Formats a generator's name and description for the column the generator list is shown for.
    /// The texts carry no column-specific part, so they are shown as they stand; a missing text
    /// shows empty.
    /// </summary>
    internal class SDG_TextFormatter
    {
        private readonly SDGField m_Field;

        public SDG_TextFormatter(SDGField field)
        {
            m_Field = field;
        }

        public string Format(string text)
        {
            return text ?? string.Empty;
        }
    }
}
