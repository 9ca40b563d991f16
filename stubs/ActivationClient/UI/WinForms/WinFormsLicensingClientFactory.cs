// Stand-in for the activation client's Windows Forms factory (a host service, not served here):
// it hands out the refusing LicensingClient stand-in.
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.Client.ActivationPluginShim.UI.WinForms
{
    public static class WinFormsLicensingClientFactory
    {
        public static ILicensingClientGui GetClient(object productInformation, IWin32Window owner, object logger, Icon icon = null)
        {
            return new LicensingClient(productInformation, logger);
        }
    }
}
