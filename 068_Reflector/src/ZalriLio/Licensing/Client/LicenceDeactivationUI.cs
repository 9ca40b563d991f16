using System.Windows.Forms;

// Stands beside 068's LicenceActivationUI (the activation UI's stand-in): deactivating a serial
// number goes to the licence server, which refuses, so nothing is deactivated here.
namespace ZalriLio.Licensing.Client
{
    public partial class Licence
    {
        /// <summary>
        /// Opens the deactivation UI; true when the serial number was deactivated. The licence
        /// server refuses, so the user is told and the licence stays as it is.
        /// </summary>
        public bool DisplayDeactivateUI(IWin32Window owner)
        {
            MessageBox.Show(owner, "The serial number could not be deactivated: the licensing server refused the request.",
                DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }
}
