/*
 * Code-behind for the candidate list in the actions list window. A single click selects a
 * candidate, a double click runs it through the hosting ActionsListWindow, and selection changes
 * scroll the item into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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

        private void ItemClicked(object sender, MouseButtonEventArgs e)
        {
            // The casts require the clicked item to be bound to a candidate view model and this
            // control to sit inside an ActionsListWindow.
            var candidate = (IActionsListCandidateViewModel) ((FrameworkElement) sender).DataContext;

            if (e.ClickCount == 2)
            {
                ((ActionsListWindow) Window.GetWindow(this)).ExecuteCandidate(candidate);
            }
            else
            {
                CandidateListBox.SelectedItem = candidate;
            }
        }

        private void CandidateListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CandidateListBox.ScrollIntoView(CandidateListBox.SelectedItem);
        }

        private void CandidateListBox_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Layout never goes below MinWidth, so the list only ever widens and never shrinks
            // back.
            MinWidth = ActualWidth;
        }

        private void ScrollViewer_OnLoaded(object sender, RoutedEventArgs e)
        {
            WpfWindowHooks.Instance.RegisterMouseWheelControl(((UIElement) sender)!);
        }
    }
}
