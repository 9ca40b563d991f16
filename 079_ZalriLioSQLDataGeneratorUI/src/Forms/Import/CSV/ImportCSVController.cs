/*
 * Lets a user pick a CSV file and configure how it is read, keeping the chosen file name and
 * settings for building a table data source. The constructor seeds both from an existing CSV
 * source, DoWizard runs a file dialog and then ConfigureCSVFile, and DataSource packages whatever
 * DoWizard last stored.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV
{
    /// <summary>
    /// The wizard for importing csv file based table sources
    /// </summary>
    class ImportCSVController
    {
        string m_FileName;
        CSVSettings m_Settings = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableDataSource">The data source</param>
        public ImportCSVController(ITableDataSource tableDataSource)
        {
            CSVTableDataSource csvDataSource = tableDataSource as CSVTableDataSource;

            // A non-null source of another type throws, while a null source leaves the file name
            // and settings null for a fresh import.
            if (tableDataSource != null && csvDataSource == null)
                throw new ApplicationException("ImportCSV cannot have null passed in");

            if (csvDataSource != null)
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
                // A new instance is built on each read, and settings stay null if nothing seeded
                // them and configuration never ran.
                return new CSVTableDataSource(m_FileName, m_Settings);
            }
        }

        public DialogResult DoWizard(IWin32Window parent, SDGTable sdgTable)
        {
            DialogResult result = DialogResult.Abort;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = "csv";
            ofd.Filter = "CSV (*.csv)|*.csv|All files|*.*";
            ofd.Title = "Select CSV File";
            ofd.FileName = m_FileName;
            // The initial directory is set only when the previous file still exists.
            if (File.Exists(m_FileName))
                ofd.InitialDirectory = Path.GetDirectoryName(m_FileName);
            result = ofd.ShowDialog(parent);

            if (result == DialogResult.OK)
            {
                m_FileName = ofd.FileName;

                ConfigureCSVFile form = new ConfigureCSVFile(m_FileName, m_Settings, sdgTable);
                result = form.ShowDialog(parent);
                // Settings are taken from the form whatever its result, so a cancelled
                // configuration still replaces them.
                m_Settings = form.CSVSettings;
                form.Dispose();
            }

            return result;
        }
    }
}
