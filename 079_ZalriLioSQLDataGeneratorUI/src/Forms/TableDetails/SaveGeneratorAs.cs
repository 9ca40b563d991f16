using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Manager;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Forms.ScriptName;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    /// <summary>
    /// Saves a column's generator with its current settings as a custom generator: a definitions
    /// file in the shared configuration folder (the one the generator manager loads custom
    /// generators from), offered for columns of the same type and name.
    /// </summary>
    internal class SaveGeneratorAs
    {
        private readonly DataGeneratorController m_Controller;
        private readonly SDGField m_Field;

        public SaveGeneratorAs(DataGeneratorController controller, SDGField field)
        {
            m_Controller = controller;
            m_Field = field;
        }

        /// <summary>
        /// Asks the new generator's name and saves it; null when the user cancels.
        /// </summary>
        public GeneratorDetails SaveAs()
        {
            string name;
            using (var nameDialog = new ScriptName.ScriptName { Text = "Save Generator As", SQLScriptName = m_Field.GeneratorDetails.DisplayName })
            {
                if (nameDialog.ShowDialog(Program.MainForm) != DialogResult.OK)
                {
                    return null;
                }
                name = nameDialog.SQLScriptName;
            }

            var current = m_Controller.GeneratorManager.SaveGeneratorProperties(m_Field.Generator, m_Field.GeneratorDetails);
            var details = new GeneratorDetails(current.GeneratorType, current.CategoryName, name, current.Description, current.GeneratorPropertyBag);
            var folder = (string)ApplicationOptions.Options.Value(NamedApplicationOptions.SharedFolderConfig);
            Directory.CreateDirectory(folder);
            m_Controller.SaveGeneratorDetails(Path.Combine(folder, Regex.Replace(name, @"[^\w\- ]", "_") + ".xml"), details,
                                              new List<SqlType> { m_Field.BaseSqlType },
                                              new List<SDGMatch> { new SDGMatch(null, "^" + Regex.Escape(m_Field.Name) + "$", 5, -1, -1) });
            return details;
        }
    }
}
