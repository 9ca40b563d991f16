using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;
using ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV;

namespace ZalriLio.SQLDataGenerator.Generators.CSV.UI
{
    /// <summary>
    /// The CSV generator's import wizard: step 1 the file's delimiters (the import screens' first
    /// page), step 2 the column to read (CSVPage2). Its results are read after it returns OK.
    /// </summary>
    internal class ConfigureCSVFile : Form
    {
        private readonly CSVPage1 m_Page1 = new CSVPage1 { Dock = DockStyle.Fill };
        private readonly CSVPage2 m_Page2 = new CSVPage2 { Dock = DockStyle.Fill };
        private readonly Button m_Back = new Button { Text = "< &Back", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private readonly Button m_Next = new Button { Text = "&Next >", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private readonly Panel m_PagePanel = new Panel { Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };

        public ConfigureCSVFile(string fileName, CSVColumnGenerator generator)
        {
            Text = "CSV File Data Import Settings";
            ClientSize = new Size(642, 416);
            StartPosition = FormStartPosition.CenterParent;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            m_PagePanel.Bounds = new Rectangle(8, 8, 626, 368);
            m_Back.Location = new Point(394, 385);
            m_Next.Location = new Point(475, 385);
            cancel.Location = new Point(556, 385);
            m_Back.Click += (sender, e) => ShowPage(m_Page1);
            m_Next.Click += OnNext;
            Controls.AddRange(new Control[] { m_PagePanel, m_Back, m_Next, cancel });
            AcceptButton = m_Next;
            CancelButton = cancel;

            m_Page1.Initialize(fileName, generator.FileName == null ? null : generator.CSVSettings);
            m_Page2.Initialize(fileName, generator);
            ShowPage(m_Page1);
        }

        public CSVSettings CSVSettings => m_Page1.CSVSettings;

        public int ColumnId => m_Page2.ColumnId;

        public string DefaultDateFormat => m_Page2.DateDefaultFormat;

        private void OnNext(object sender, EventArgs e)
        {
            if (m_PagePanel.Controls.Contains(m_Page1))
            {
                // Step 2 rereads the file with step 1's settings each time it is shown.
                m_Page2.ReInitialize(m_Page1.CSVSettings);
                ShowPage(m_Page2);
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void ShowPage(Control page)
        {
            m_PagePanel.Controls.Clear();
            m_PagePanel.Controls.Add(page);
            m_Back.Enabled = page == m_Page2;
            m_Next.Text = page == m_Page2 ? "&Finish" : "&Next >";
        }
    }
}
