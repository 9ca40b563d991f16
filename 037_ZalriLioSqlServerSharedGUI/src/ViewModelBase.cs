/*
 * Base for bindable view models; CallerMemberName supplies the calling property's name when a
 * setter calls OnPropertyChanged() without arguments.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZalriLio.SqlServer.SharedGUI
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
