/*
 * Trial expiry popup with two commands: open the serial key dialog, or dismiss.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public interface ITrialExpiryPopupViewModel
    {
        ICommand OpenEnterSerialKeyDialog { get; }

        ICommand Dismiss { get; }
    }
}
