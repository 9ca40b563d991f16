/*
 * Runs a two-step dialog flow for a CSV column generator: first pick a file, then configure it.
 * Only when both dialogs return OK are the settings, column, default type and file name written
 * back to the generator.
 */
using System.Windows.Forms;
using System.IO;

namespace ZalriLio.SQLDataGenerator.Generators.CSV.UI
{
	internal class ImportCSVController
	{
		private readonly CSVColumnGenerator m_csvGenerator;
		private string m_FileName;

        public ImportCSVController(CSVColumnGenerator tableDataSource)
		{
		    m_csvGenerator = tableDataSource;
			m_FileName = m_csvGenerator.FileName;
		}

		public DialogResult DoWizard(IWin32Window parent)
		{
			// This initial value is always replaced by the file dialog's result below.
			DialogResult result = DialogResult.Abort;

			var openFile = new OpenFileDialog {DefaultExt = "csv", Filter = "CSV (*.csv)|*.csv|All files|*.*" , Title = "Select CSV File" , FileName = m_FileName};
			// The initial directory is set only when the remembered file still exists.
			if (File.Exists(m_FileName))
			{
				openFile.InitialDirectory = Path.GetDirectoryName(m_FileName);
			}

			result = openFile.ShowDialog(parent);
			if (result == DialogResult.OK)
			{
				// The chosen name is kept in the controller even if configuration is later
				// cancelled, while the generator keeps its old name.
				m_FileName = openFile.FileName;
				var importWizard = new ConfigureCSVFile(m_FileName, m_csvGenerator);
				result = importWizard.ShowDialog(parent);

				if (result == DialogResult.OK)
				{
					m_csvGenerator.CSVSettings = importWizard.CSVSettings;
					m_csvGenerator.ColumnId = importWizard.ColumnId;					
                    // The generator's DefaultType is taken from the wizard's DefaultDateFormat.
                    m_csvGenerator.DefaultType = importWizard.DefaultDateFormat;
					m_csvGenerator.FileName = m_FileName;
				}
			}
			// Returns the last dialog's result: the file dialog's if it was not OK, otherwise the
			// configuration dialog's.
			return result;
		}
	}
}
