/*
 * Exposes a read-only Windows Forms ComboBox on a command-bar control.
 */
namespace Reflector
{
    using System.Windows.Forms;

    public interface ICommandBarComboBox : ICommandBarControl, ICommandBarItem, System.ComponentModel.INotifyPropertyChanged
    {
        // Properties
        ComboBox ComboBox { get; }
    }
}
