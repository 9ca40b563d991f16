using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Generators.Utilities;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    /// <summary>
    /// The settings panel of PythonScriptGenerator: its script in the Python editor, whose Insert Column
    /// menu offers the table's other columns, above its other properties. An edit of the script goes to the
    /// generator and is reported.
    /// </summary>
    public class PythonGeneratorUI : GeneratorSettingsUI
    {
        public PythonGeneratorUI(PythonScriptGenerator generator) : base(generator)
        {
            var editor = new PythonEditor { Dock = DockStyle.Top, Height = 200, Text = generator.Code };
            if (generator.Parameters?.SdgField?.SDGTable != null)
                editor.AddColumns(PythonBoilerplate.GetPythonVariables(generator.Parameters.SdgField));
            editor.CodeChanged += (sender, e) =>
            {
                generator.Code = editor.Text;
                GeneratorChanged();
            };
            Controls.Add(editor);
        }
    }
}
