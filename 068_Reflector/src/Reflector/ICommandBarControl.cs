/*
 * Gives a command-bar item a Click event and a parameterless PerformClick method.
 */
namespace Reflector
{
    using System;

    public interface ICommandBarControl : ICommandBarItem, System.ComponentModel.INotifyPropertyChanged
    {
        // Events
        event EventHandler Click;

        // Methods
        void PerformClick();
    }
}
