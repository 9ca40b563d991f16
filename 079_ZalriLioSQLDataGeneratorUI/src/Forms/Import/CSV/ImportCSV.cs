using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV
{
	/// <summary>
	/// The wizard for importing csv file based table sources
	/// </summary>
	class ImportCSV
	{
		string m_FileName;
		CSVSettings m_Settings = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tableDataSource">The data source</param>
		public ImportCSV(ITableDataSource tableDataSource)
		{
			CSVTableDataSource csvDataSource = tableDataSource as CSVTableDataSource;

			// A null source is accepted and leaves the file name and settings unset; only a source
			// of another type is rejected, despite the message.
			if(tableDataSource != null && csvDataSource == null)
				throw new ApplicationException("ImportCSV cannot have null passed in");

			if(csvDataSource != null)
			{
				m_FileName = csvDataSource.Name;
				m_Settings = csvDataSource.CSVSettings;
			}
		}

		/// <summary>
		/// Get the resultant DataSource of the wizard
		/// </summary>
		public CSVTableDataSource DataSource
		{
			get
			{
                // Without saved settings, a fixed four-column layout is used and kept, so later
                // reads return the same settings object.
                if (m_Settings == null)
                {
                    List<CSVColumnDefinition> cols = new List<CSVColumnDefinition>();
                    cols.Add(new CSVColumnDefinition("Number", CSVColumnType.Int, string.Empty, string.Empty));
                    cols.Add(new CSVColumnDefinition("Name", CSVColumnType.Varchar, string.Empty, string.Empty));
                    cols.Add(new CSVColumnDefinition("GroupName", CSVColumnType.Varchar, string.Empty, string.Empty));
                    cols.Add(new CSVColumnDefinition("ModifiedDate", CSVColumnType.DateTime, string.Empty, string.Empty));

                    // The separator is a tab, not a comma, with double quotes and backslash
                    // escaping.
                    m_Settings = new CSVSettings(cols, 0, '\"', false, false, '\t', CSVEscapeMode.Backslash);
                }
                // A new source object is built on every read, sharing the one settings instance.
                return new CSVTableDataSource(m_FileName, m_Settings);
			}
		}

		/// <summary>
		/// Launches the wizards
		/// </summary>
		/// <param name="parent">The window for the wizard to be tied to</param>
		/// <returns>Whether the user cancelled the wizards</returns>
		public DialogResult DoWizard(IWin32Window parent)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.DefaultExt = "csv";
			ofd.Filter="CSV (*.csv)|*.csv|All files|*.*";
			ofd.Title = "Select Source of Data";
			ofd.FileName = m_FileName;
			// The file dialog's own result is returned, so Cancel leaves the previous file name in
			// place.
			DialogResult result = ofd.ShowDialog(parent);

			if(result == DialogResult.OK)
			{
				m_FileName = ofd.FileName;
			}

			return result;
		}
	}
}
