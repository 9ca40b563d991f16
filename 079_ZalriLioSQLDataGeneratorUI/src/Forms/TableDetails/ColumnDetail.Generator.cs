using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    public partial class ColumnDetail
    {
        /// <summary>
        /// Hosts the settings of the field's generator: the generator's own control where it has
        /// one (IGeneratorUI), else the basic settings (seed, unique, range, step, nulls) for the
        /// range and min-max-increment styles, else its properties in the column property grid. The generator's
        /// style (IGeneratorUIStyle) replaces the given one.
        /// </summary>
        private UIGeneratorStyle CreateGeneratorSpecifiedUserControl(UIGeneratorStyle columnSetting)
        {
            var style = m_SDGField.Generator as IGeneratorUIStyle;
            if (style != null)
            {
                columnSetting = style.UIGeneratorStyle;
            }

            var control = (m_SDGField.Generator as IGeneratorUI)?.UserControl
                ?? (columnSetting == UIGeneratorStyle.Range || columnSetting == UIGeneratorStyle.MinMaxIncrement
                    ? new ColumnBasic()
                    : (UserControl) new ColumnGeneralPropertyGrid());
            m_MainControl = control as IGeneratorSimpleUI;
            m_MainControlEx = control as IGeneratorSimpleUIEx;
            m_MainControlEx?.SetUpGeneratorFactory(m_DataGeneratorController);
            m_MainControl?.ConfigureFieldAndTable(m_SDGTable, m_SDGField);

            panel1.Controls.Add(control);
            control.Dock = DockStyle.Fill;
            return columnSetting;
        }
    }
}
