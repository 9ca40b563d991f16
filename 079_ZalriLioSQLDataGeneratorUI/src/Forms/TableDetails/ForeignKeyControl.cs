using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    /// <summary>
    /// The settings shown for a foreign-key column that has no generator: its values are taken
    /// from the referenced column, which the control names.
    /// </summary>
    public class ForeignKeyControl : UserControl, IGeneratorSimpleUI
    {
        private readonly Label m_Label;

        public ForeignKeyControl()
        {
            m_Label = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 60 };
            Controls.Add(m_Label);
        }

        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_Label.Text = field == null ? string.Empty :
                string.Format("Values are taken from the referenced column {0} (foreign key {1}).",
                              field.ForeignKeyReferencedFQFieldName, field.ForeignKeyName);
        }
    }
}
