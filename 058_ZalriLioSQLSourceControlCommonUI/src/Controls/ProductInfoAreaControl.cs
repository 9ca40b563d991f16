/*
 * Shows the product header strip: a logo on the right and a menu strip with an Options item and a
 * Help drop-down, drawn by a dark renderer. The constructor builds the designer layout first, then
 * replaces the designer captions and logo with resource strings and artwork. Services arrive later
 * through Initialize. The options, updates, licence and About handlers depend on that call having
 * run, while the documentation, hub and forum items need no service. Each click handler opens one
 * dialog, web page or service action.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonResources.Services;
using ZalriLio.SQLSourceControl.CommonUI.Updates;
using ZalriLio.SQLSourceControl.ProductInformation;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels;
using ZalriLio.SQLSourceControl.Honeycomb.Wpf;
using ZalriLio.SQLSourceControl.UI.WPF.Views;
using ZalriLio.Honeycomb.Winforms;
using ZalriLio.Shared.Controls.UI;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class ProductInfoAreaControl : UserControl
    {
        /// <summary>
        /// These service fields stay null until Initialize runs, and the handlers that use them
        /// dereference them without a check.
        /// </summary>
        private ILicenseProvider m_LicenseProvider;
        private ILicenseManager m_LicenseManager;
        private IUpdatesChecker m_UpdatesChecker;
        private IGlobalOptionsService m_GlobalOptionsService;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem m_AboutDialogMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CheckForUpdatesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_ConfigureFrequentUpdatesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_DocumentationMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_GlobalOptionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_HubMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_ManageLicenseMenuItem;
        private System.Windows.Forms.MenuStrip m_MenuStrip;
        private System.Windows.Forms.PictureBox m_ZalrilioLogoPictureBox;
        private System.Windows.Forms.ToolStripMenuItem m_SupportForumMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;

        public ProductInfoAreaControl()
        {
            // This has to come first because it creates the items restyled below, and the captions
            // set afterwards overwrite the designer's literal texts.
            InitializeComponent();

            m_MenuStrip.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            m_MenuStrip.Renderer = new DarkDarkToolStripRenderer();

            m_GlobalOptionsMenuItem.Text = UiStrings.ProductInfoArea_GlobalOptions;
            // The trailing down-arrow marks the top-level Help item as a drop-down.
            m_HelpToolStripMenuItem.Text = UiStrings.ProductInfoArea_HelpMenu + " ▾";
            m_DocumentationMenuItem.Text = UiStrings.ProductInfoArea_DocumentationMenuItem;
            m_DocumentationMenuItem.Image = UiArtwork.HelpMenuIcon;
            m_SupportForumMenuItem.Text = UiStrings.ProductInfoArea_SupportForumMenuItem;
            m_CheckForUpdatesMenuItem.Text = UiStrings.ProductInfoArea_CheckForUpdatesMenuItem;
            m_ConfigureFrequentUpdatesMenuItem.Text = UiStrings.ProductInfoArea_ConfigureFrequentUpdatesMenuItem;
            m_ManageLicenseMenuItem.Text = UiStrings.ProductInfoArea_ManageLicenseMenuItem;
            m_AboutDialogMenuItem.Text = UiStrings.ProductInfoArea_AboutMenuItem;
            m_ZalrilioLogoPictureBox.Image = UiArtwork.zalrilio_typelogo_white_35;
            // Sizing the box to the image replaces the designer's 92 by 35, so the box matches
            // whatever logo the artwork supplies.
            m_ZalrilioLogoPictureBox.Size = m_ZalrilioLogoPictureBox.Image.Size;
            m_MenuStrip.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Fields are assigned in argument order, so a null later argument throws
        /// ArgumentNullException after earlier fields are already set, leaving the control partly
        /// initialised.
        /// </summary>
        public void Initialize(ILicenseManager licenseManager, ILicenseProvider licenseProvider, IUpdatesChecker updatesChecker, IGlobalOptionsService globalOptionsService)
        {
            m_LicenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
            m_LicenseProvider = licenseProvider ?? throw new ArgumentNullException(nameof(licenseProvider));
            m_UpdatesChecker = updatesChecker ?? throw new ArgumentNullException(nameof(updatesChecker));
            m_GlobalOptionsService = globalOptionsService ?? throw new ArgumentNullException(nameof(globalOptionsService));
        }

        private void GlobalOptionsClicked(object sender, EventArgs e)
        {
            GlobalOptionsDialog globalOptionsDialog = new GlobalOptionsDialog();

            GlobalOptions globalOptions = m_GlobalOptionsService.GetGlobalOptions();
            GlobalOptionsViewModel viewModel = new GlobalOptionsViewModel(globalOptions);
            // Options are written back only from this save command, so closing the dialog any
            // other way discards edits held in the view model; setting DialogResult afterwards
            // ends the ShowDialog call below.
            viewModel.SaveCommand = new RelayCommand(_ =>
                {
                    m_GlobalOptionsService.SetGlobalOptions(viewModel.GlobalOptions);
                    globalOptionsDialog.DialogResult = true;
                }, _ => true);

            globalOptionsDialog.DataContext = viewModel;

            globalOptionsDialog.ShowDialog();
        }

        private void ZalrilioHubClicked(object sender, EventArgs e)
        {
            WebPageLoader.ShowZalrilioHub();
        }

        private void HelpContentsMenuItemClick(object sender, EventArgs e)
        {
            HoneycombHelpSystem.ShowHelpContents(this);
        }

        private void CheckForUpdatesMenuItemClick(object sender, EventArgs e)
        {
            m_UpdatesChecker.CheckForUpdates(true);
        }

        private void ConfigureFrequentUpdatesMenuItemClick(object sender, EventArgs e)
        {
            // The using block disposes the chooser, and the update check runs after it closes
            // however it was dismissed.
            using (var dialog = new ChannelChooserForm())
            {
                dialog.ShowDialog(this);
                m_UpdatesChecker.CheckForUpdates(false);
            }
        }

        private void SupportForumMenuItemClick(object sender, EventArgs e)
        {
            WebPageLoader.ShowSupportForum();
        }

        private void AboutDialogMenuItemClick(object sender, EventArgs e)
        {
            // A null licence is shown as unlicensed because of the ?? false fallback in the call
            // below.
            var licenseInfo = m_LicenseProvider.GetLicense();
            // The last argument lets the About box's help link open the same help contents as the
            // Documentation item.
            AboutBox.ShowAboutBoxDialog(this, SscApplication.VersionlessProductName, SscApplication.ProductCopyright,
                SscApplication.ProductVersion, licenseInfo?.IsLicensed ?? false, BuildInfo, UiArtwork.ProductIcon16x16,
                UiArtwork.ProductImage508x329, (_, __) => HoneycombHelpSystem.ShowHelpContents(this));
        }

        private void ManageLicenseMenuItemClick(object sender, EventArgs e)
        {
            m_LicenseManager.ShowUi();
        }

        private static string BuildInfo
        {
            get { return string.Empty; }
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not on the finalizer path.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both children dock right, and the logo is added after the menu strip,
        /// so it takes the right edge with the menu to its left. The Help drop-down holds nine
        /// entries split by two separators.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductInfoAreaControl));
            this.m_DocumentationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SupportForumMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CheckForUpdatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ManageLicenseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AboutDialogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ZalrilioLogoPictureBox = new System.Windows.Forms.PictureBox();
            this.m_MenuStrip = new System.Windows.Forms.MenuStrip();
            this.m_GlobalOptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HubMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ConfigureFrequentUpdatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            var menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.m_ZalrilioLogoPictureBox)).BeginInit();
            this.m_MenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuSeparator
            // 
            menuSeparator.Name = "menuSeparator";
            menuSeparator.Size = new System.Drawing.Size(220, 6);
            // 
            // m_DocumentationMenuItem
            // 
            this.m_DocumentationMenuItem.Name = "m_DocumentationMenuItem";
            this.m_DocumentationMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_DocumentationMenuItem.Text = "Documentation";
            this.m_DocumentationMenuItem.Click += new System.EventHandler(this.HelpContentsMenuItemClick);
            // 
            // m_SupportForumMenuItem
            // 
            this.m_SupportForumMenuItem.Name = "m_SupportForumMenuItem";
            this.m_SupportForumMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_SupportForumMenuItem.Text = "Support Forum";
            this.m_SupportForumMenuItem.Click += new System.EventHandler(this.SupportForumMenuItemClick);
            // 
            // m_CheckForUpdatesMenuItem
            // 
            this.m_CheckForUpdatesMenuItem.Name = "m_CheckForUpdatesMenuItem";
            this.m_CheckForUpdatesMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_CheckForUpdatesMenuItem.Text = "Check for Updates";
            this.m_CheckForUpdatesMenuItem.Click += new System.EventHandler(this.CheckForUpdatesMenuItemClick);
            // 
            // m_ManageLicenseMenuItem
            // 
            this.m_ManageLicenseMenuItem.Name = "m_ManageLicenseMenuItem";
            this.m_ManageLicenseMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_ManageLicenseMenuItem.Text = "Manage License";
            this.m_ManageLicenseMenuItem.Click += new System.EventHandler(this.ManageLicenseMenuItemClick);
            // 
            // m_AboutDialogMenuItem
            // 
            this.m_AboutDialogMenuItem.Name = "m_AboutDialogMenuItem";
            this.m_AboutDialogMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_AboutDialogMenuItem.Text = "About SQL Source Control";
            this.m_AboutDialogMenuItem.Click += new System.EventHandler(this.AboutDialogMenuItemClick);
            // 
            // m_ZalrilioLogoPictureBox
            // 
            this.m_ZalrilioLogoPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_ZalrilioLogoPictureBox.Dock = DockStyle.Right;
            this.m_ZalrilioLogoPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_ZalrilioLogoPictureBox.Image")));
            this.m_ZalrilioLogoPictureBox.Location = new System.Drawing.Point(412, 0);
            this.m_ZalrilioLogoPictureBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.m_ZalrilioLogoPictureBox.Name = "m_ZalrilioLogoPictureBox";
            this.m_ZalrilioLogoPictureBox.Size = new System.Drawing.Size(92, 35);
            this.m_ZalrilioLogoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_ZalrilioLogoPictureBox.TabIndex = 0;
            this.m_ZalrilioLogoPictureBox.TabStop = false;
            // 
            // m_MenuStrip
            // 
            this.m_MenuStrip.Dock = DockStyle.Right;
            this.m_MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_GlobalOptionsMenuItem,
            this.m_HelpToolStripMenuItem});
            this.m_MenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_MenuStrip.Location = new System.Drawing.Point(299, 0);
            this.m_MenuStrip.Name = "m_MenuStrip";
            this.m_MenuStrip.Size = new System.Drawing.Size(113, 35);
            this.m_MenuStrip.TabIndex = 3;
            this.m_MenuStrip.Text = "menuStrip1";
            // 
            // m_GlobalOptionsMenuItem
            // 
            this.m_GlobalOptionsMenuItem.Name = "m_GlobalOptionsMenuItem";
            this.m_GlobalOptionsMenuItem.Size = new System.Drawing.Size(61, 31);
            this.m_GlobalOptionsMenuItem.Text = "Options";
            this.m_GlobalOptionsMenuItem.Click += new EventHandler(GlobalOptionsClicked);
            // 
            // m_HelpToolStripMenuItem
            // 
            this.m_HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_DocumentationMenuItem,
            this.m_SupportForumMenuItem,
            this.m_HubMenuItem,
            menuSeparator,
            this.m_CheckForUpdatesMenuItem,
            this.m_ConfigureFrequentUpdatesMenuItem,
            this.toolStripMenuItem1,
            this.m_ManageLicenseMenuItem,
            this.m_AboutDialogMenuItem});
            this.m_HelpToolStripMenuItem.Name = "m_HelpToolStripMenuItem";
            this.m_HelpToolStripMenuItem.Size = new System.Drawing.Size(44, 31);
            this.m_HelpToolStripMenuItem.Text = "Help";
            // 
            // m_HubMenuItem
            // 
            this.m_HubMenuItem.Name = "m_HubMenuItem";
            this.m_HubMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_HubMenuItem.Text = "Zalrilio Hub";
            this.m_HubMenuItem.Click += new System.EventHandler(this.ZalrilioHubClicked);
            // 
            // m_ConfigureFrequentUpdatesMenuItem
            // 
            this.m_ConfigureFrequentUpdatesMenuItem.Name = "m_ConfigureFrequentUpdatesMenuItem";
            this.m_ConfigureFrequentUpdatesMenuItem.Size = new System.Drawing.Size(223, 22);
            this.m_ConfigureFrequentUpdatesMenuItem.Text = "Configure Frequent Updates";
            this.m_ConfigureFrequentUpdatesMenuItem.Click += new System.EventHandler(this.ConfigureFrequentUpdatesMenuItemClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(220, 6);
            // 
            // ProductInfoAreaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_MenuStrip);
            this.Controls.Add(this.m_ZalrilioLogoPictureBox);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(233, 35);
            this.Name = "ProductInfoAreaControl";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.Size = new System.Drawing.Size(507, 35);
            ((System.ComponentModel.ISupportInitialize)(this.m_ZalrilioLogoPictureBox)).EndInit();
            this.m_MenuStrip.ResumeLayout(false);
            this.m_MenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
