using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Generators.Utilities
{
    /// <summary>
    /// A generator's settings panel: its properties in a grid; each change goes to the generator and
    /// is reported through Modified.
    /// </summary>
    public class GeneratorSettingsUI : UserControl, IGeneratorSimpleUI
    {
        private SDGTable m_SDGTable;
        private SDGField m_SDGField;

        public GeneratorSettingsUI(object generator)
        {
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = generator, ToolbarVisible = false };
            grid.PropertyValueChanged += (sender, e) => Modified?.Invoke(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
            Controls.Add(grid);
        }

        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_SDGTable = table;
            m_SDGField = field;
        }
    }
}
