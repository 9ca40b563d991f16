/*
 * Describes a repository list entry's text, summary line and enabled state, and raises property
 * change notifications.
 */
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
    public interface IRepoListEntry : INotifyPropertyChanged
    {
        string Text { get; }
        string SummaryLineOneText { get; }
        bool Enabled { get; }
    }
}
