using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataStreams.Csv;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV
{
    /// <summary>
    /// The CSV import wizard's first step: the delimiter, text qualifier, escape mode, header row
    /// and whitespace trimming, over the file's first lines. Step 2 reads the file with these.
    /// </summary>
    internal class CSVPage1 : UserControl
    {
        private readonly ComboBox m_Delimiter;
        private readonly CheckBox m_UseTextQualifier;
        private readonly TextBox m_TextQualifier;
        private readonly ComboBox m_EscapeMode;
        private readonly CheckBox m_Headers;
        private readonly CheckBox m_TrimWhitespace;
        private readonly TextBox m_FileText;
        private IList<CSVColumnDefinition> m_Columns = new List<CSVColumnDefinition>();

        /// <summary>The delimiters offered by name; any other single character can be typed.</summary>
        private static readonly Dictionary<string, char> s_Delimiters = new Dictionary<string, char>
        {
            { "Comma", ',' }, { "Tab", '\t' }, { "Semicolon", ';' }, { "Space", ' ' }, { "Pipe", '|' }
        };

        public CSVPage1()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            m_Delimiter = new ComboBox { Width = 120 };
            m_Delimiter.Items.AddRange(s_Delimiters.Keys.ToArray());
            m_UseTextQualifier = new CheckBox { Text = "Text &qualifier:", AutoSize = true };
            m_TextQualifier = new TextBox { Width = 30, MaxLength = 1 };
            m_EscapeMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            m_EscapeMode.Items.AddRange(EscapeModeListItem.EscapeModeListItems);
            m_Headers = new CheckBox { Text = "&First row contains column names", AutoSize = true };
            m_TrimWhitespace = new CheckBox { Text = "&Trim whitespace", AutoSize = true };
            layout.Controls.Add(new Label { Text = "&Delimiter:", AutoSize = true });
            layout.Controls.Add(m_Delimiter);
            layout.Controls.Add(m_UseTextQualifier);
            layout.Controls.Add(m_TextQualifier);
            layout.Controls.Add(new Label { Text = "&Escape mode:", AutoSize = true });
            layout.Controls.Add(m_EscapeMode);
            layout.Controls.Add(m_Headers);
            layout.Controls.Add(m_TrimWhitespace);
            m_FileText = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
            Controls.Add(m_FileText);
            Controls.Add(layout);
        }

        /// <summary>
        /// The settings entered; the column definitions are those it was given (step 2 makes them).
        /// The escape modes are listed by the reader's names, as step 2 maps them back: a doubled
        /// text qualifier, or else ("Quotes") the backslash.
        /// </summary>
        public CSVSettings CSVSettings
        {
            get
            {
                char delimiter;
                if (!s_Delimiters.TryGetValue(m_Delimiter.Text, out delimiter))
                {
                    delimiter = m_Delimiter.Text.Length > 0 ? m_Delimiter.Text[0] : ',';
                }
                char qualifier = m_TextQualifier.Text.Length > 0 ? m_TextQualifier.Text[0] : '"';
                var escapeMode = (m_EscapeMode.SelectedItem as EscapeModeListItem)?.EscapeMode == EscapeMode.DoubleTextQualifier
                    ? CSVEscapeMode.DoubleTextQualifier
                    : CSVEscapeMode.Escaped;
                return new CSVSettings(m_Columns, m_Headers.Checked ? 1 : 0, qualifier, m_TrimWhitespace.Checked, m_UseTextQualifier.Checked, delimiter, escapeMode);
            }
        }

        /// <summary>
        /// Shows the file's first lines and the given settings; without settings, a comma-separated
        /// file with a header row and quoted text.
        /// </summary>
        public void Initialize(string fileName, CSVSettings settings)
        {
            settings = settings ?? new CSVSettings(new List<CSVColumnDefinition>(), 1, '"', true, true, ',', CSVEscapeMode.DoubleTextQualifier);
            m_Columns = settings.ColumnSettings;
            string name = s_Delimiters.FirstOrDefault(d => d.Value == settings.Delimiter).Key;
            m_Delimiter.Text = name ?? settings.Delimiter.ToString();
            m_UseTextQualifier.Checked = settings.UseTextQualifier;
            m_TextQualifier.Text = settings.TextQualifier.ToString();
            m_EscapeMode.SelectedItem = EscapeModeListItem.GetItem(settings.EscapeMode == CSVEscapeMode.Backslash ? EscapeMode.Quotes : EscapeMode.DoubleTextQualifier);
            m_Headers.Checked = settings.RowsToSkip == 1;
            m_TrimWhitespace.Checked = settings.TrimWhitespace;
            if (File.Exists(fileName))
            {
                m_FileText.Lines = File.ReadLines(fileName).Take(20).ToArray();
            }
        }
    }
}
