/*
 * Adds a settable Windows Forms Keys binding to the command-bar control contract.
 */
namespace Reflector
{
    using System.Windows.Forms;

    public interface ICommandBarButton : ICommandBarControl, ICommandBarItem, System.ComponentModel.INotifyPropertyChanged
    {
        // Properties
        Keys KeyBinding { get; set; }
    }
}
