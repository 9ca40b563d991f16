/*
 * Handles clicks, selection, sizing and loading for the candidate list. A double click passes the
 * clicked candidate to the hosting ActionsListWindow to execute, a single click only selects it,
 * and each selection change scrolls the selected item into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SQLPrompt.Analysis.CodeAnalysis;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Wpf;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views
{
    public partial class ActionsListCandidateList
    {
        public ActionsListCandidateList()
        {
            InitializeComponent();
        }

        void ItemClicked(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext must be a candidate view model, or this cast
            // throws.
            var candidate = (IActionsListCandidateViewModel)((FrameworkElement) sender).DataContext;

            if (e.ClickCount == 2)
            {
                // The cast assumes this control sits inside an ActionsListWindow.
                var actionsListWindow = ((ActionsListWindow)Window.GetWindow(this));
                actionsListWindow.ExecuteCandidate(candidate);
            }
            else
            {
                CandidateListBox.SelectedItem = candidate;
            }
        }

        void CandidateListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CandidateListBox.ScrollIntoView(CandidateListBox.SelectedItem);
        }

        void CandidateListBox_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Raising MinWidth to each new width lets the list grow but never shrink back.
            MinWidth = ActualWidth;
        }

        void ScrollViewer_OnLoaded(object sender, RoutedEventArgs e)
        {
            WpfWindowHooks.Instance.RegisterMouseWheelControl((UIElement) sender);
        }
    }
}
