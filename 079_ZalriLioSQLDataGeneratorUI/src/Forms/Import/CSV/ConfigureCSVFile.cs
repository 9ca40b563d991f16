/*
 * A two-step wizard that configures how a CSV file is imported. The constructor builds both page
 * controls and initializes them with the file name and the incoming settings. ConfigurePage then
 * shows one page at a time inside the single tab page. Each move to step 2 passes step 1's current
 * settings into step 2 through ReInitialize. After the dialog closes with OK, the caller reads the
 * result from the CSVSettings property, which comes from step 2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;
using ZalriLio.SQLDataGenerator.UI.Helpers;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Import.CSV
{
    /// <summary>
    /// Wizard to walk the user through selecting data from a CSV file.
    /// </summary>
    public class ConfigureCSVFile : Form
    {
        /// <summary>
        /// The list order must match the PAGEID values: index 0 is step 1 and index 1 is step 2,
        /// because ConfigurePage indexes this list by step.
        /// </summary>
        readonly List<UserControl> m_Pages = new List<UserControl>();
        /// <summary>
        /// This is the page currently placed in tabPage1, and it is null until the constructor's
        /// first ConfigurePage call.
        /// </summary>
        UserControl m_CurrentPage;

        readonly string m_FileName;

        readonly CSVPage1 m_page1;
        readonly CSVPage2 m_page2;

        enum PAGEID
        {
            PAGE_1 = 0,
            PAGE_2 = 1,
        }

        /// <summary>
        /// This starts at its default, PAGE_1 (0), so the constructor's ConfigurePage call opens
        /// the wizard on step 1.
        /// </summary>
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
        /// Initializes a new instance of the ConfigureCSVFile class.
        /// </summary>
        public ConfigureCSVFile(string fileName, CSVSettings settings, SDGTable sdgTable)
        {
            InitializeComponent();

            m_page1 = new CSVPage1();
            m_page2 = new CSVPage2();

            m_Pages.Add(m_page1);
            m_Pages.Add(m_page2);

            m_FileName = fileName;

            // Both pages are initialized here, before any page is shown, so step 2 already holds
            // the file name and table when step 1 first moves on.
            m_page1.Initialize(m_FileName, settings);
            m_page2.Initialize(m_FileName, settings, sdgTable);

            ConfigurePage(m_PageId);
        }

        /// <summary>
        /// The CSVSetting object constructed from user settings.
        /// </summary>
        public CSVSettings CSVSettings
        {
            get
            {
                // This is read from step 2, which last received step 1's settings when Next moved
                // to it.
                return m_page2.CSVSettings;
            }
        }

        void ConfigurePage(PAGEID pageId)
        {
            tabPage1.SuspendLayout();
            SuspendLayout();

            // The old page is remembered so the new page can be added before the old one is
            // removed, all while layout is suspended.
            var oldPage = m_CurrentPage;
            switch (pageId)
            {
                case PAGEID.PAGE_1:
                    m_butBack.Enabled = false;
                    m_btnNext.Enabled = true;
                    m_btnNext.Text = "&Next >";
                    m_CurrentPage = m_Pages[0];
                    m_lblStepNumber.Text = "Step 1:";
                    m_lblStepDescription.Text = "Specify the delimiters to be used when importing the data.";
                    break;

                case PAGEID.PAGE_2:

                    m_butBack.Enabled = true;
                    m_btnNext.Text = "&Finish";
                    m_CurrentPage = m_Pages[1];
                    m_lblStepNumber.Text = "Step 2:";
                    // This runs on every entry to step 2, so delimiter changes made after going
                    // Back reach step 2 again.
                    m_page2.ReInitialize(m_page1.CSVSettings);
                    m_lblStepDescription.Text = "Click a column to select its type/format and name.";

                    break;
            }

            if (m_CurrentPage != null)
            {
                tabPage1.Controls.Add(m_CurrentPage);
                m_CurrentPage.Location = m_lblPlaceMarker.Location;
                // The page fills the tab page, keeping the marker's left margin on both sides and
                // a 5-pixel gap at the bottom. At the designer size of 644x375 with the marker at
                // (16,56), the page is 644-32=612 wide and 375-61=314 tall.
                m_CurrentPage.Size = new Size(tabPage1.Width - (m_lblPlaceMarker.Left * 2), tabPage1.Height - (m_lblPlaceMarker.Top + 5));
                m_CurrentPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }

            // The outgoing page is removed only after its replacement is in place.
            if (oldPage != null)
                tabPage1.Controls.Remove(oldPage);

            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            ResumeLayout(false);

            // This is recorded last, and the Next handler reads it to choose between advancing and
            // finishing.
            m_PageId = pageId;
        }

        void m_btnNext_Click(object sender, EventArgs e)
        {
            switch (m_PageId)
            {
                // go to the next page in the wizard
                case PAGEID.PAGE_1:
                    ConfigurePage(PAGEID.PAGE_2);
                    break;

                // accept the settings and close the wizard
                case PAGEID.PAGE_2:
                    // The result is set before Close, so the caller of ShowDialog sees OK.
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
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void SelectTable_Load(object sender, EventArgs e)
        {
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
            if (disposing)
            {
                // Only the visible page is parented to the form, so the hidden page would not be
                // disposed with the control tree. Both pages are therefore disposed here.
                foreach (var page in m_Pages)
                    page.Dispose();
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
            this.m_butBack.Location = new Point(375, 385);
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
            this.m_btnNext.Location = new Point(457, 385);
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
            this.m_btnCancel.Location = new Point(539, 385);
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
            this.tabControl1.Size = new Size(652, 401);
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
            this.tabPage1.Size = new Size(644, 375);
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
            this.m_lblStepDescription.Size = new Size(282, 13);
            this.m_lblStepDescription.TabIndex = 6;
            this.m_lblStepDescription.Text = "Specify the delimeter to be used when importing the data";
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
            this.panel1.Size = new Size(637, 1);
            this.panel1.TabIndex = 4;
            //
            // ConfigureCSVFile
            //
            this.AcceptButton = this.m_btnNext;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(642, 416);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnNext);
            this.Controls.Add(this.m_butBack);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(650, 450);
            this.Name = "ConfigureCSVFile";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "CSV File Data Import Settings";
            this.Load += new EventHandler(this.SelectTable_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
