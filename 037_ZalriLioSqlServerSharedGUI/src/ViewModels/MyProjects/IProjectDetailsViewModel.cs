/*
 * Exposes a project's file name, with property change notification.
 */
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
    public interface IProjectDetailsViewModel : INotifyPropertyChanged
    {
        string FileName { get; }
    }
}
