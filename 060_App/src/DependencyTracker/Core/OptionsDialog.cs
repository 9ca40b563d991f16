/*
 * Modal options form with a navigation pane on the left, a page area filling the rest, and OK and
 * Cancel buttons at the bottom. AddOptionsPage adds a page and a navigation item whose id is the
 * page index plus 100, and OnRunTimeItemDownChanged maps that id back to a page. Setting Options
 * calls CaptureValues on the collection and loads it into the project page. OK calls RestoreValues
 * and Cancel calls CaptureValues before the dialog closes with the matching DialogResult. Each of
 * these uses the collection's own IProjectAction when it has one, and otherwise a new
 * OptionsPersister.
 */
namespace DependencyTracker.Core
{
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    internal class OptionsDialog : BaseForm
    {
        private SimpleButton btnCancel;
        private SimpleButton btnOK;
        private Button button1;
        private IContainer components;
        private GroupControl groupControl1;
        private GroupControl groupControl2;
        private ImageList imageList;
        private Label label10;
        private Label label11;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private SimpleButton m_btnBrowse;
        private CheckEdit m_ceIncludeIdenticals;
        private CheckEdit m_FocusTSQL;
        private CheckEdit m_LaunchViewer;
        /// <summary>
        /// Null until Options is set; while it is null, OK and Cancel only close the dialog.
        /// </summary>
        private IOptionCollection iOptions;
        /// <summary>
        /// Created in Initialize before any other page, so it is page 0 of multiPane1 with
        /// navigation id 100.
        /// </summary>
        private ProjectOptionsPage projectOptionsPage;
        private TextEdit m_txtDirectiory;
        private TextEdit m_UserArgs;
        private TextEdit m_UserExe;
        private MultiPane multiPane1;
        private OptionsFormNavigationPane optionsFormNavigationPane1;
        private PanelControl panelControl1;
        private PanelControl panelControl2;
        private PanelControl panelControl5;
        private PanelControl panelControl6;
        private PanelControl panelControl7;
        private PanelControl panelControl8;
        private PanelControl panelControl9;
        private RadioGroup radioGroup1;

        /// <summary>
        /// The image becomes the icon of the Project navigation item.
        /// </summary>
        public OptionsDialog(Image projectImage)
        {
            this.Initialize(projectImage);
        }

        public OptionsDialog()
        {
            this.Initialize(Images.Images2.ProjectImage);
        }

        /// <summary>
        /// A page added at index 2 gets navigation id 102. Each call marks id 100 as pressed and
        /// shows page 0 again, so the first page stays selected after more pages are added.
        /// </summary>
        public void AddOptionsPage(string caption, Image image, UserOptionsPage page)
        {
            // Leaves 4 pixels of padding on every side of the page.
            page.DockPadding.All = 4;
            page.Caption = caption;
            int index = this.multiPane1.Pages.Add(page);
            this.optionsFormNavigationPane1.AddRunTimeItem(caption, image, index + 100);
            this.optionsFormNavigationPane1.SetRunTimeItemDown(100, true);
            this.multiPane1.ShowPage(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout in code. multiPane1 is added to Controls before the bottom and left
        /// docked panels, so WinForms docks those panels first and the pane fills only the space
        /// they leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ResourceManager manager = new ResourceManager(typeof(OptionsDialog));
            this.imageList = new ImageList(this.components);
            this.panelControl1 = new PanelControl();
            this.panelControl5 = new PanelControl();
            this.btnCancel = new SimpleButton();
            this.btnOK = new SimpleButton();
            this.multiPane1 = new MultiPane();
            this.groupControl2 = new GroupControl();
            this.m_FocusTSQL = new CheckEdit();
            this.groupControl1 = new GroupControl();
            this.label7 = new Label();
            this.label11 = new Label();
            this.label10 = new Label();
            this.label9 = new Label();
            this.label8 = new Label();
            this.button1 = new Button();
            this.m_UserArgs = new TextEdit();
            this.label6 = new Label();
            this.m_UserExe = new TextEdit();
            this.label5 = new Label();
            this.radioGroup1 = new RadioGroup();
            this.panelControl8 = new PanelControl();
            this.label4 = new Label();
            this.m_LaunchViewer = new CheckEdit();
            this.m_ceIncludeIdenticals = new CheckEdit();
            this.panelControl7 = new PanelControl();
            this.m_btnBrowse = new SimpleButton();
            this.m_txtDirectiory = new TextEdit();
            this.label3 = new Label();
            this.panelControl6 = new PanelControl();
            this.label2 = new Label();
            this.panelControl2 = new PanelControl();
            this.panelControl9 = new PanelControl();
            this.optionsFormNavigationPane1 = new OptionsFormNavigationPane();
            this.panelControl1.BeginInit();
            this.panelControl1.SuspendLayout();
            this.panelControl5.BeginInit();
            this.panelControl5.SuspendLayout();
            this.groupControl2.BeginInit();
            this.m_FocusTSQL.Properties.BeginInit();
            this.groupControl1.BeginInit();
            this.m_UserArgs.Properties.BeginInit();
            this.m_UserExe.Properties.BeginInit();
            this.radioGroup1.Properties.BeginInit();
            this.panelControl8.BeginInit();
            this.m_LaunchViewer.Properties.BeginInit();
            this.m_ceIncludeIdenticals.Properties.BeginInit();
            this.panelControl7.BeginInit();
            this.m_txtDirectiory.Properties.BeginInit();
            this.panelControl6.BeginInit();
            this.panelControl2.BeginInit();
            this.panelControl2.SuspendLayout();
            this.panelControl9.BeginInit();
            this.panelControl9.SuspendLayout();
            base.SuspendLayout();
            this.imageList.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new Size(0x20, 0x20);
            this.imageList.ImageStream = (ImageListStreamer) manager.GetObject("imageList1.ImageStream");
            this.imageList.TransparentColor = Color.Transparent;
            this.panelControl1.BorderStyle = BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.panelControl5);
            this.panelControl1.Dock = DockStyle.Bottom;
            this.panelControl1.Location = new Point(0, 0x1e6);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x228, 40);
            this.panelControl1.TabIndex = 5;
            this.panelControl1.Text = "panelControl1";
            this.panelControl5.BorderStyle = BorderStyles.NoBorder;
            this.panelControl5.Controls.Add(this.btnCancel);
            this.panelControl5.Controls.Add(this.btnOK);
            this.panelControl5.Dock = DockStyle.Right;
            this.panelControl5.Location = new Point(360, 0);
            this.panelControl5.Name = "panelControl5";
            this.panelControl5.Size = new Size(0xb8, 40);
            this.panelControl5.TabIndex = 2;
            this.panelControl5.Text = "panelControl5";
            this.btnCancel.Location = new Point(0x60, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 0x18);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "&Cancel";
            this.btnOK.Location = new Point(8, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(80, 0x18);
            this.btnOK.TabIndex = 20;
            this.btnOK.Text = "&OK";
            this.multiPane1.Dock = DockStyle.Fill;
            this.multiPane1.Location = new Point(0x4a, 0);
            this.multiPane1.Name = "multiPane1";
            this.multiPane1.Size = new Size(0x1de, 0x1e6);
            this.multiPane1.TabIndex = 10;
            this.groupControl2.Location = new Point(0, 0);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.TabIndex = 0;
            this.m_FocusTSQL.Dock = DockStyle.Top;
            this.m_FocusTSQL.Location = new Point(4, 0x12);
            this.m_FocusTSQL.Name = "m_FocusTSQL";
            this.m_FocusTSQL.Properties.Caption = "Always select T-SQL tab";
            this.m_FocusTSQL.Size = new Size(0x1ce, 0x12);
            this.m_FocusTSQL.TabIndex = 0;
            this.groupControl1.Location = new Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.TabIndex = 0;
            this.label7.Font = new Font("Tahoma", 7f);
            this.label7.Location = new Point(0x58, 0xb8);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0x88, 0x10);
            this.label7.TabIndex = 11;
            this.label7.Text = "SQL File: %SF%";
            this.label11.Font = new Font("Tahoma", 7f);
            this.label11.Location = new Point(0xe0, 0xa8);
            this.label11.Name = "label11";
            this.label11.Size = new Size(0x98, 0x10);
            this.label11.TabIndex = 10;
            this.label11.Text = "Password:   %P%";
            this.label10.Font = new Font("Tahoma", 7f);
            this.label10.Location = new Point(0xe0, 0x98);
            this.label10.Name = "label10";
            this.label10.Size = new Size(0x90, 0x10);
            this.label10.TabIndex = 9;
            this.label10.Text = "User Name: %UN%";
            this.label9.Font = new Font("Tahoma", 7f);
            this.label9.Location = new Point(0x58, 0xa8);
            this.label9.Name = "label9";
            this.label9.Size = new Size(0x88, 0x10);
            this.label9.TabIndex = 8;
            this.label9.Text = "Server Name: %SN%";
            this.label8.Font = new Font("Tahoma", 7f);
            this.label8.Location = new Point(0x58, 0x98);
            this.label8.Name = "label8";
            this.label8.Size = new Size(0x90, 0x10);
            this.label8.TabIndex = 7;
            this.label8.Text = "Database Name: %DN%";
            this.button1.Location = new Point(0, 0);
            this.button1.Name = "button1";
            this.button1.TabIndex = 0;
            this.m_UserArgs.EditValue = "-S %SN% -d %DN% -E";
            this.m_UserArgs.Location = new Point(0x58, 0x80);
            this.m_UserArgs.Name = "m_UserArgs";
            this.m_UserArgs.Properties.Enabled = false;
            this.m_UserArgs.Size = new Size(320, 20);
            this.m_UserArgs.TabIndex = 4;
            this.label6.Font = new Font("Tahoma", 8.25f);
            this.label6.Location = new Point(8, 0x80);
            this.label6.Name = "label6";
            this.label6.Size = new Size(80, 0x17);
            this.label6.TabIndex = 3;
            this.label6.Text = "Arguments:";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            this.m_UserExe.EditValue = "isqlw.exe";
            this.m_UserExe.Location = new Point(0x58, 0x69);
            this.m_UserExe.Name = "m_UserExe";
            this.m_UserExe.Properties.Enabled = false;
            this.m_UserExe.Size = new Size(320, 20);
            this.m_UserExe.TabIndex = 1;
            this.label5.Font = new Font("Tahoma", 8.25f);
            this.label5.Location = new Point(8, 0x68);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x48, 0x17);
            this.label5.TabIndex = 2;
            this.label5.Text = "Executable:";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            this.radioGroup1.Dock = DockStyle.Top;
            this.radioGroup1.EditValue = 1;
            this.radioGroup1.Location = new Point(4, 0x12);
            this.radioGroup1.Name = "radioGroup1";
            this.radioGroup1.Properties.Appearance.BackColor = Color.Transparent;
            this.radioGroup1.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup1.Properties.BorderStyle = BorderStyles.NoBorder;
            this.radioGroup1.Properties.Items.AddRange(new RadioGroupItem[] { new RadioGroupItem(1, "SQL Query Analyzer"), new RadioGroupItem(2, "SQL Server Management Studio"), new RadioGroupItem(3, "Custom program") });
            this.radioGroup1.Size = new Size(0x1ce, 0x4e);
            this.radioGroup1.TabIndex = 0;
            this.radioGroup1.SelectedIndexChanged += new EventHandler(this.radioGroup1_SelectedIndexChanged);
            this.panelControl8.Location = new Point(0, 0);
            this.panelControl8.Name = "panelControl8";
            this.panelControl8.TabIndex = 0;
            this.label4.Dock = DockStyle.Fill;
            this.label4.ForeColor = SystemColors.Window;
            this.label4.Location = new Point(1, 1);
            this.label4.Name = "label4";
            this.label4.Size = new Size(468, 0x22);
            this.label4.TabIndex = 0;
            this.label4.Text = "Advanced";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            this.m_LaunchViewer.Location = new Point(0, 0);
            this.m_LaunchViewer.Name = "m_LaunchViewer";
            this.m_LaunchViewer.TabIndex = 0;
            this.m_ceIncludeIdenticals.Location = new Point(0, 0);
            this.m_ceIncludeIdenticals.Name = "m_ceIncludeIdenticals";
            this.m_ceIncludeIdenticals.TabIndex = 0;
            this.panelControl7.Location = new Point(0, 0);
            this.panelControl7.Name = "panelControl7";
            this.panelControl7.TabIndex = 0;
            this.m_btnBrowse.Location = new Point(0, 0);
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.TabIndex = 0;
            this.m_txtDirectiory.EditValue = "textEdit1";
            this.m_txtDirectiory.Location = new Point(8, 0x20);
            this.m_txtDirectiory.Name = "m_txtDirectiory";
            this.m_txtDirectiory.Size = new Size(0x170, 20);
            this.m_txtDirectiory.TabIndex = 5;
            this.label3.Location = new Point(8, 8);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0xe8, 0x17);
            this.label3.TabIndex = 7;
            this.label3.Text = "Interactive Report Image Directory";
            this.panelControl6.Location = new Point(0, 0);
            this.panelControl6.Name = "panelControl6";
            this.panelControl6.TabIndex = 0;
            this.label2.Dock = DockStyle.Fill;
            this.label2.ForeColor = SystemColors.Window;
            this.label2.Location = new Point(1, 1);
            this.label2.Name = "label2";
            this.label2.Size = new Size(468, 0x22);
            this.label2.TabIndex = 0;
            this.label2.Text = "Reporting";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            this.panelControl2.BorderStyle = BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.panelControl9);
            this.panelControl2.Dock = DockStyle.Left;
            this.panelControl2.DockPadding.All = 4;
            this.panelControl2.Location = new Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new Size(0x4a, 0x1e6);
            this.panelControl2.TabIndex = 9;
            this.panelControl2.Text = "panelControl2";
            this.panelControl9.BorderStyle = BorderStyles.UltraFlat;
            this.panelControl9.Controls.Add(this.optionsFormNavigationPane1);
            this.panelControl9.Dock = DockStyle.Fill;
            this.panelControl9.Location = new Point(4, 4);
            this.panelControl9.Name = "panelControl9";
            this.panelControl9.Size = new Size(0x42, 0x1de);
            this.panelControl9.TabIndex = 0;
            this.panelControl9.Text = "panelControl9";
            this.optionsFormNavigationPane1.Dock = DockStyle.Fill;
            this.optionsFormNavigationPane1.Location = new Point(1, 1);
            this.optionsFormNavigationPane1.Name = "optionsFormNavigationPane1";
            this.optionsFormNavigationPane1.Size = new Size(0x40, 0x1dc);
            this.optionsFormNavigationPane1.TabIndex = 0;
            this.optionsFormNavigationPane1.TabStop = false;
            base.AutoScaleBaseSize = new Size(6, 15);
            base.ClientSize = new Size(0x228, 0x20e);
            base.Controls.Add(this.multiPane1);
            base.Controls.Add(this.panelControl2);
            base.Controls.Add(this.panelControl1);
            this.Font = new Font("Tahoma", 9f);
            this.Icon = (Icon) manager.GetObject("$this.Icon");
            base.IsMdiContainer = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "OptionsForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Options";
            base.Closing += new CancelEventHandler(this.OptionsForm_Closing);
            base.HelpRequested += new HelpEventHandler(this.OptionsForm_HelpRequested);
            this.panelControl1.EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl5.EndInit();
            this.panelControl5.ResumeLayout(false);
            this.groupControl2.EndInit();
            this.m_FocusTSQL.Properties.EndInit();
            this.groupControl1.EndInit();
            this.m_UserArgs.Properties.EndInit();
            this.m_UserExe.Properties.EndInit();
            this.radioGroup1.Properties.EndInit();
            this.panelControl8.EndInit();
            this.m_LaunchViewer.Properties.EndInit();
            this.m_ceIncludeIdenticals.Properties.EndInit();
            this.panelControl7.EndInit();
            this.m_txtDirectiory.Properties.EndInit();
            this.panelControl6.EndInit();
            this.panelControl2.EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl9.EndInit();
            this.panelControl9.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// InitializeComponent must run first because it creates multiPane1 and the navigation pane
        /// that AddOptionsPage uses.
        /// </summary>
        private void Initialize(Image projectImage)
        {
            this.InitializeComponent();
            this.projectOptionsPage = new ProjectOptionsPage();
            this.AddOptionsPage("Project", projectImage, this.projectOptionsPage);
            this.optionsFormNavigationPane1.RunTimeItemDownChanged += new ItemClickEventHandler(this.OnRunTimeItemDownChanged);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        }

        /// <summary>
        /// Turns a navigation id back into a page index, so id 100 shows page 0. Ids of 0 or less
        /// are ignored, and any exception from ShowPage is swallowed, which leaves the dialog open
        /// on its current page.
        /// </summary>
        private void OnRunTimeItemDownChanged(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (e.Item.Id > 0)
                {
                    this.multiPane1.ShowPage(e.Item.Id - 100);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The dialog closes with OK even when Options was never set.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.iOptions != null)
            {
                IProjectAction action = this.iOptions as IProjectAction;
                if (action == null)
                {
                    new OptionsPersister(this.iOptions).RestoreValues();
                }
                else
                {
                    action.RestoreValues();
                }
            }
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Marking help as handled stops the request from going on to a parent control.
        /// </summary>
        private void OptionsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            hlpevent.Handled = true;
        }

        private void OptionsForm_Closing(object sender, CancelEventArgs e)
        {
            DialogResult dialogResult = base.DialogResult;
        }

        /// <summary>
        /// SelectedIndex is zero-based while the item values start at 1. Index 2 is the third item,
        /// "Custom program", and only it enables the executable, arguments and button controls; the
        /// other two items disable them.
        /// </summary>
        private void radioGroup1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.radioGroup1.SelectedIndex == 2)
            {
                this.m_UserExe.Enabled = true;
                this.m_UserArgs.Enabled = true;
                this.button1.Enabled = true;
            }
            else
            {
                this.m_UserExe.Enabled = false;
                this.m_UserArgs.Enabled = false;
                this.button1.Enabled = false;
            }
        }

        /// <summary>
        /// Mirrors btnOK_Click, but calls CaptureValues and closes with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.iOptions != null)
            {
                IProjectAction action = this.iOptions as IProjectAction;
                if (action == null)
                {
                    new OptionsPersister(this.iOptions).CaptureValues();
                }
                else
                {
                    action.CaptureValues();
                }
            }
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// A null value skips the capture but is still passed to LoadItems.
        /// </summary>
        public IOptionCollection Options
        {
            get
            {
                return this.iOptions;
            }
            set
            {
                this.iOptions = value;
                if (this.iOptions != null)
                {
                    IProjectAction action = this.iOptions as IProjectAction;
                    if (action == null)
                    {
                        new OptionsPersister(this.iOptions).CaptureValues();
                    }
                    else
                    {
                        action.CaptureValues();
                    }
                }
                this.projectOptionsPage.LoadItems(this.iOptions);
            }
        }

        /// <summary>
        /// Returns the same collection as Options; there is no setter.
        /// </summary>
        public IOptionCollection ComparisonOptions
        {
            get
            {
                return this.Options;
            }
        }
    }
}
