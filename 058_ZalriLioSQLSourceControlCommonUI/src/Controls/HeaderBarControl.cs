using System.Windows.Forms;
using ZalriLio.Honeycomb.Switcher;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// The band across the top of the main pane, holding the tab buttons (written from the
    /// callers: the pane docks it and hands it its services in Initialize). The product info area
    /// (ProductInfoAreaControl, whose Initialize takes the licence manager, licence provider,
    /// updates checker and global options service) is not in the build, so those are not used.
    /// </summary>
    internal class HeaderBarControl : UserControl
    {
        private TabHeaderControl m_TabHeader;

        public HeaderBarControl()
        {
            InitializeComponent();
        }

        public void Initialize(
            ProductSwitcherUI productSwitcherUI,
            ILicenseManager licenseManager,
            ILicenseProvider licenseProvider,
            LicenseChecker licenseChecker,
            ITabSelector tabSelector,
            TabButtonStyler tabButtonStyler,
            IUpdatesChecker updatesChecker,
            IGlobalOptionsService globalOptionsService)
        {
            m_TabHeader.Initialize(tabSelector, tabButtonStyler, licenseChecker);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_TabHeader = new TabHeaderControl();
            this.SuspendLayout();
            // 
            // m_TabHeader
            // 
            this.m_TabHeader.Location = new System.Drawing.Point(0, 0);
            this.m_TabHeader.Name = "m_TabHeader";
            this.m_TabHeader.TabIndex = 0;
            // 
            // HeaderBarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_TabHeader);
            this.Name = "HeaderBarControl";
            this.Size = new System.Drawing.Size(1000, 35);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
