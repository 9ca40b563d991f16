/*
 * Own property-change interface; inside namespace Reflector it shadows the System.ComponentModel
 * one.
 */
using System.ComponentModel;

namespace Reflector
{
    public interface INotifyPropertyChanged
    {
        event PropertyChangedEventHandler PropertyChanged;
    }
}
