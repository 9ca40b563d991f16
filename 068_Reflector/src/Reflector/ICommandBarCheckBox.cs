/*
 * Adds a settable Checked flag to the button contract and its key binding.
 */
namespace Reflector
{
    public interface ICommandBarCheckBox : ICommandBarButton, ICommandBarControl, ICommandBarItem, System.ComponentModel.INotifyPropertyChanged
    {
        // Properties
        bool Checked { get; set; }
    }
}
