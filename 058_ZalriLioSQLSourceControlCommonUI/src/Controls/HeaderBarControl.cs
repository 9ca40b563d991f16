using System.Windows.Forms;
using ZalriLio.Honeycomb.Switcher;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    /// <summary>
    /// The band across the top of the main pane (written from the callers: the pane docks it and
    /// hands it its services in Initialize). Its content, the product info area
    /// (ProductInfoAreaControl, whose Initialize takes the licence manager, licence provider,
    /// updates checker and global options service) and the tab buttons, is not in the build, so
    /// it shows an empty band.
    /// </summary>
    internal class HeaderBarControl : UserControl
    {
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
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HeaderBarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "HeaderBarControl";
            this.Size = new System.Drawing.Size(1000, 35);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
