/*
 * A two-step wizard that chooses a SQL table or view. Step 1 collects the server, database and
 * credentials. Step 2 lists that database's objects. Both pages raise validity events, and
 * OnValidityChanged turns those into the enabled state of Next. A static default connection is
 * shared by every instance. It is set by SetDefaultDatabaseSource, or whenever SQLTableDataSource
 * is read while an object is selected. It prefills step 1 when no SQL source is passed in. If
 * listing the objects throws a SqlException, the wizard stays on step 1 and shows the error text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources;
using ZalriLio.SQLDataGenerator.Engine.TableSources.SQL;
using ZalriLio.SQLDataGenerator.UI.Controls;
using ZalriLio.SQLDataGenerator.UI.Controls;
using System.Data.SqlClient;
using ZalriLio.SQLDataGenerator.UI.Helpers;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.SQL
{
    /// <summary>
    /// Wizard to walk the user through connecting to and selecting data from a database table
    /// </summary>
    public class SelectTable : Form
    {
        enum PAGEID
        {
            PAGE_1 = 0,
            PAGE_2 = 1,
        }

        // Lowest level static previously selected connection data
        static LiveDatabaseSource m_DefaultLiveDatabaseSource;
        /// <summary>
        /// Sets a default value for the database source.
        /// </summary>
        /// <param name="source">A non-null database souce.</param>
        public static void SetDefaultDatabaseSource(LiveDatabaseSource source)
        {
            // A null argument is ignored, so the earlier default survives.
            if ( source != null )
                m_DefaultLiveDatabaseSource = source;
        }

        /// <summary>
        /// The list order must match the PAGEID values, because ConfigurePage indexes this list by
        /// step.
        /// </summary>
        readonly List<Control> m_Pages = new List<Control>();
        Control m_CurrentPage;

        readonly SQLAuthentication m_page1;
        readonly SelectTableOrViewORSQL m_page2;

        PAGEID m_PageId;

        IContainer components;
        Button m_butBack;
        Button m_btnNext;
        Button m_btnCancel;
        TabControl tabControl1;
        TabPage tabPage1;
        Label m_lblPlaceMarker;
        Label m_lblStepDescription;
        Label m_lblStepNumber;
        Panel panel1;

        /// <summary>
        /// Initializes a new instance of the SelectTable class.
        /// </summary>
        public SelectTable(SDGTable table, ITableDataSource tableDataSource)
        {
            // This is null when the source is absent or is not a SQL source, and then the else
            // branch below runs.
            SQLTableDataSource sqlTableDataSource = tableDataSource as SQLTableDataSource;

            InitializeComponent();

            m_page1 = new SQLAuthentication();
            // Both pages report validity through the same handler, which only switches Next on or
            // off.
            m_page1.SQLAuthenticationEvent += OnValidityChanged;

            m_page2 = new SelectTableOrViewORSQL();
            m_page2.ValidUserSelection += OnValidityChanged;

            m_Pages.Add(m_page1);
            m_Pages.Add(m_page2);

            if (sqlTableDataSource != null)
            {

                m_page1.Initialize(sqlTableDataSource.LiveDatabaseSource);
                // When editing an existing SQL source, its connection prefills step 1. Its schema
                // and name preselect the object in step 2 as a Table.
                m_page2.DBObject = new DBObject(DBObjectType.Table, sqlTableDataSource.Schema, sqlTableDataSource.TableOrViewName);
            }
            else
            {
                // For a new import, the last used connection is reused if one exists; otherwise
                // step 1 starts blank.
                if (m_DefaultLiveDatabaseSource != null)
                {
                    m_page1.Initialize(m_DefaultLiveDatabaseSource);
                }

                // Step 2 receives the project table only on this branch.
                m_page2.SDGTable = table;
            }

            ConfigurePage(m_PageId);
        }

        /// <summary>
        /// The selected table data source, if any.
        /// </summary>
        public SQLTableDataSource SQLTableDataSource
        {
            get
            {
                // This stays null when step 2 has no selection, so callers must check for null.
                SQLTableDataSource result = null;
                DBObject dboTable = m_page2.DBObject;
                if (dboTable != null)
                {
                    // Reading this property also stores the current connection as the default for
                    // the next wizard in this process.
                    m_DefaultLiveDatabaseSource = m_page1.LiveDatabaseSource;

                    result = new SQLTableDataSource(m_page1.LiveDatabaseSource, dboTable.Schema, dboTable.Name);
                }

                return result;
            }
        }

        void ConfigurePage(PAGEID pageId)
        {
            tabPage1.SuspendLayout();
            SuspendLayout();

            var oldPage = m_CurrentPage;
            switch (pageId)
            {
                case PAGEID.PAGE_1:
                    m_butBack.Enabled = false;
                    m_btnNext.Text = "&Next >";
                    // Next starts out reflecting the credentials' current validity, and the page's
                    // events update it from then on.
                    m_btnNext.Enabled = m_page1.AreValidCredentials;
                    m_CurrentPage = m_Pages[0];
                    m_lblStepNumber.Text = "Step 1:";
                    m_lblStepDescription.Text = "Select the server and database from which you want to retrieve the data.";
                    break;

                case PAGEID.PAGE_2:
                    try
                    {
                        // The object list is loaded before any labels or buttons change, so a
                        // failure leaves step 1's UI untouched.
                        m_page2.RepopulateList(m_page1.LiveDatabaseSource);

                        m_butBack.Enabled = true;
                        m_btnNext.Text = "&Finish";
                        m_CurrentPage = m_Pages[1];
                        m_lblStepNumber.Text = "Step 2:";
                        m_lblStepDescription.Text = "Select the table or view from which you want you want to import data.";
                    }
                    catch (SqlException e)
                    {
                        // On failure the step id falls back to the current step. oldPage is
                        // cleared so the page still showing is not removed.
                        pageId = m_PageId;
                        oldPage = null;
                        MessageBox.Show(e.Message, "SQL Data Generator", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    break;
            }

            if (m_CurrentPage != null)
            {
                tabPage1.Controls.Add(m_CurrentPage);
                m_CurrentPage.Location = m_lblPlaceMarker.Location;
                m_CurrentPage.Size = new Size(tabPage1.Width - (m_lblPlaceMarker.Left * 2), tabPage1.Height - (m_lblPlaceMarker.Top + 5));
                m_CurrentPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }

            if (oldPage != null)
                tabPage1.Controls.Remove(oldPage);

            // This is updated only after a successful switch, because the catch above already
            // reset pageId.
            m_PageId = pageId;

            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            ResumeLayout(false);
        }

        void OnValidityChanged(object sender, EnabledEventArgs e)
        {
            // Next simply follows the flag in the event, whichever page raised it.
            if (e.IsEnabled)
            {
                m_btnNext.Enabled = true;
            }
            else
            {
                m_btnNext.Enabled = false;
            }
        }

        void m_btnNext_Click(object sender, EventArgs e)
        {
            switch (m_PageId)
            {
                // go to the next page in the wizard
                case PAGEID.PAGE_1:
                    ConfigurePage(PAGEID.PAGE_2);
                    break;

                // accept the selection and close the wizard
                case PAGEID.PAGE_2:
                    // The result is set before Close, so the caller sees OK and can then read
                    // SQLTableDataSource.
                    DialogResult = DialogResult.OK;
                    this.Close();
                    break;
            }
        }

        void m_butBack_Click(object sender, EventArgs e)
        {
            ConfigurePage(PAGEID.PAGE_1);
        }

        void m_btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel also closes the wizard, and the SQLTableDataSource getter is never reached by
            // this form itself.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Controller.ShowHelpContents(-1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.m_butBack = new Button();
            this.m_btnNext = new Button();
            this.m_btnCancel = new Button();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.m_lblPlaceMarker = new Label();
            this.m_lblStepDescription = new Label();
            this.m_lblStepNumber = new Label();
            this.panel1 = new Panel();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            //
            // m_butBack
            //
            this.m_butBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_butBack.Location = new Point(282, 385);
            this.m_butBack.Name = "m_butBack";
            this.m_butBack.Size = new Size(75, 23);
            this.m_butBack.TabIndex = 1;
            this.m_butBack.Text = "< &Back";
            this.m_butBack.UseVisualStyleBackColor = true;
            this.m_butBack.Click += new EventHandler(this.m_butBack_Click);
            //
            // m_btnNext
            //
            this.m_btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_btnNext.Enabled = false;
            this.m_btnNext.Location = new Point(364, 385);
            this.m_btnNext.Name = "m_btnNext";
            this.m_btnNext.Size = new Size(75, 23);
            this.m_btnNext.TabIndex = 2;
            this.m_btnNext.Text = "&Next >";
            this.m_btnNext.UseVisualStyleBackColor = true;
            this.m_btnNext.Click += new EventHandler(this.m_btnNext_Click);
            //
            // m_btnCancel
            //
            this.m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Location = new Point(446, 385);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new Size(75, 23);
            this.m_btnCancel.TabIndex = 3;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new EventHandler(this.m_btnCancel_Click);
            //
            // tabControl1
            //
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new Point(-5, -23);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(539, 401);
            this.tabControl1.TabIndex = 4;
            //
            // tabPage1
            //
            this.tabPage1.Controls.Add(this.m_lblPlaceMarker);
            this.tabPage1.Controls.Add(this.m_lblStepDescription);
            this.tabPage1.Controls.Add(this.m_lblStepNumber);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(531, 375);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
            //
            // m_lblPlaceMarker
            //
            this.m_lblPlaceMarker.AutoSize = true;
            this.m_lblPlaceMarker.Location = new Point(16, 56);
            this.m_lblPlaceMarker.Name = "m_lblPlaceMarker";
            this.m_lblPlaceMarker.Size = new Size(65, 13);
            this.m_lblPlaceMarker.TabIndex = 7;
            this.m_lblPlaceMarker.Text = "PlaceMarker";
            this.m_lblPlaceMarker.Visible = false;
            //
            // m_lblStepDescription
            //
            this.m_lblStepDescription.AutoSize = true;
            this.m_lblStepDescription.Location = new Point(62, 19);
            this.m_lblStepDescription.Name = "m_lblStepDescription";
            this.m_lblStepDescription.Size = new Size(310, 13);
            this.m_lblStepDescription.TabIndex = 6;
            this.m_lblStepDescription.Text = "Select the server and database you want to retrieve data from";
            //
            // m_lblStepNumber
            //
            this.m_lblStepNumber.AutoSize = true;
            this.m_lblStepNumber.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.m_lblStepNumber.Location = new Point(9, 19);
            this.m_lblStepNumber.Name = "m_lblStepNumber";
            this.m_lblStepNumber.Size = new Size(46, 13);
            this.m_lblStepNumber.TabIndex = 5;
            this.m_lblStepNumber.Text = "Step 1:";
            //
            // panel1
            //
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BackColor = SystemColors.ButtonShadow;
            this.panel1.Location = new Point(2, 46);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(529, 1);
            this.panel1.TabIndex = 4;
            //
            // SelectTable
            //
            this.AcceptButton = this.m_btnNext;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(529, 416);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnNext);
            this.Controls.Add(this.m_butBack);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(500, 450);
            this.Name = "SelectTable";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select SQL Table or View";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
