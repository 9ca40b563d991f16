using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.Generators.CSV
{
    /// <summary>
    /// The settings panel of CSVColumnGenerator: its properties, and a button that runs the CSV
    /// import wizard (file, delimiters, column) on it.
    /// </summary>
    public class CSVGeneratorControl : GeneratorSettingsUI
    {
        public CSVGeneratorControl(CSVColumnGenerator generator) : base(generator)
        {
            var import = new Button { Text = "&Import CSV file...", Dock = DockStyle.Top };
            import.Click += (sender, e) =>
            {
                if (generator.Configure())
                {
                    GeneratorChanged();
                }
            };
            Controls.Add(import);
        }
    }
}
