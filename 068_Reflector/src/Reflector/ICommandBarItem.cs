/*
 * Command bar item with settable text, image, value, visibility and enabled state, observable
 * through property-change notification.
 */
using System.Drawing;
using System.ComponentModel;

namespace Reflector
{
    public interface ICommandBarItem : INotifyPropertyChanged
    {
        string Text { get; set; }
        Image Image { get; set; }
        object Value { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
    }
}
