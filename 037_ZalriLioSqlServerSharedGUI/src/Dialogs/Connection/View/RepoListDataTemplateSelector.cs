/*
 * Picks the data template for each item in the repository list by the item's runtime type, with
 * the three templates supplied through settable properties.
 */
using System.Windows;
using System.Windows.Controls;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public class RepoListDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RepoListHeaderDataTemplate { get; set; }
        public DataTemplate LinkedDatabaseEntryDataTemplate { get; set; }
        public DataTemplate RepoEntryDataTemplate { get; set; }

        /// <summary>
        /// The checks run in the order shown and the first match wins; a null item or an item of
        /// any other type throws NotSupportedException.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is LinkedDatabaseEntry)
                return LinkedDatabaseEntryDataTemplate;
            if (item is RepoListHeader)
                return RepoListHeaderDataTemplate;
            if (item is RepoEntry)
                return RepoEntryDataTemplate;
            throw new System.NotSupportedException("RepoListDataTemplateSelector");
        }
    }
}
