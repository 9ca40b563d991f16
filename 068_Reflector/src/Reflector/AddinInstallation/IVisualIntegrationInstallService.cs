/*
 * Declares a single integration-install call taking an owner window and a dialog flag.
 */
using Reflector;
using System.Windows.Forms;

namespace Reflector.AddinInstallation
{
    interface IVisualIntegrationInstallService
    {
        bool InstallIntegrations(IWin32Window parent, bool showNothingInstalledDialog);
    }
}
