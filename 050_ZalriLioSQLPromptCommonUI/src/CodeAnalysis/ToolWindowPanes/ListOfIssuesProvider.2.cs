/*
 * Creates the list-of-issues tool window around a supplied view and exposes that view's
 * ListOfIssuesViewModel. It activates the pane either with false or with true.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract.Extensions;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes
{
    public class ListOfIssuesProvider : IListOfIssuesProvider
    {
        private static readonly Guid s_ListOfIssuesPaneGuid = new Guid("AB9AC535-E3AB-4BEC-B558-3A8758C509D6");
        
        private readonly IToolWindow _toolWindow;

        public ListOfIssuesProvider(IToolWindowAddinService toolWindowService, ListOfIssuesView listOfIssuesView)
        {
            _toolWindow = toolWindowService.Create(listOfIssuesView, "List of Code Analysis Issues", s_ListOfIssuesPaneGuid, true);
            // The cast requires the view's DataContext to already be a ListOfIssuesViewModel.
            ViewModel = (ListOfIssuesViewModel)listOfIssuesView.DataContext;
            ViewModel.Hide = () => _toolWindow.Deactivate();
        }

        public ListOfIssuesViewModel ViewModel { get; }

        public void InitializePaneIfVisible()
        {
            // Makes the same Activate call as ShowListOfIssuesPane, but with false instead of
            // true; the tool window implementation decides what the flag does.
            _toolWindow.Activate(false);
        }

        public void ShowListOfIssuesPane()
        {
            _toolWindow.Activate(true);
        }
    }
}
