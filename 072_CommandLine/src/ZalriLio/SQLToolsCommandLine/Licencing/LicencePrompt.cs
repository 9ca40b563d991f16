using System;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

namespace ZalriLio.SQLToolsCommandLine.Licencing
{
    /// <summary>
    /// The licence check before a command-line run: a licensed product or a running trial passes
    /// (DialogResult OK); otherwise the tool's licence dialog is shown to a user at a console, and
    /// without one the run is refused (Cancel).
    /// </summary>
    public sealed class LicencePrompt : IDisposable
    {
        private readonly LicenceDialog _dialog;

        public LicencePrompt(LicenceDialog dialog)
        {
            _dialog = dialog;
        }

        public DialogResult DialogResult { get; private set; } = DialogResult.None;

        public void PromptIfNeeded()
        {
            Product product = _dialog.Product;
            LicenceStatus status = Licence.GetLicence((int)product.ID, product.Name, product.MajorVersion, product.MinorVersion).Status;
            if (status == LicenceStatus.Licensed || status == LicenceStatus.Trial)
                DialogResult = DialogResult.OK;
            else if (Environment.UserInteractive && !Console.IsInputRedirected)
                DialogResult = _dialog.ShowDialog();
            else
                DialogResult = DialogResult.Cancel;
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }
    }
}
