/*
 * Base for menu commands that stay disabled unless a license is in force. It listens for license
 * change events and keeps the latest status in a flag. IsEnabledFor combines that flag with the
 * subclass's own IsEnabledForNode check.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.UI.Services.Events;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal abstract class LicenseObeyingMenuCommand : MenuCommand,
        IListener<LicenseChangedEvent>,
        IRequireInitialization
    {

        public abstract bool IsEnabledForNode(SelectedNode node);

        protected LicenseObeyingMenuCommand(string itemText, System.Drawing.Image itemImage) : base(itemText, itemImage)
        {
        }

        public override bool IsEnabledFor(SelectedNode node)
        {
            return m_IsCurrentlyLicensed && IsEnabledForNode(node);
        }
        #region IListener
        /// <summary>
        /// Starts false, so every derived command is disabled until a LicenseChangedEvent reaches
        /// OnNext.
        /// </summary>
        private bool m_IsCurrentlyLicensed;
        public void OnNext(LicenseChangedEvent message)
        {
            var licenseInfo = message.LicenseInfo;
            m_IsCurrentlyLicensed = licenseInfo.IsCurrentlyLicensed;
        }
        #endregion
    }
}
