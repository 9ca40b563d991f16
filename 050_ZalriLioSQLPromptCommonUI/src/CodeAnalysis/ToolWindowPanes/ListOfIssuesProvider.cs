/*
 * Hosts the list-of-issues view in a tool window. Showing the pane swaps the given view model in
 * as the view's DataContext and then activates the window.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes
{
    public sealed class ListOfIssuesProvider : IListOfIssuesProvider
    {
        private readonly IToolWindow _toolWindow;
        private readonly ListOfIssuesView _listOfIssuesView;

        public ListOfIssuesProvider(IToolWindowAddinService toolWindowService, ListOfIssuesView listOfIssuesView)
        {
            _toolWindow = toolWindowService.Create(listOfIssuesView, "List of Code Analysis Issues", _listOfIssuesPaneGuid, true);
            _listOfIssuesView = listOfIssuesView;
        }

        public void ShowListOfIssuesPane(ListOfIssuesViewModel viewModel)
        {
            // The same view is reused across calls, so each call replaces the view model set by
            // the previous one.
            _listOfIssuesView.DataContext = viewModel;
            _toolWindow.Activate();
        }

        /// <summary>
        /// Because the field is static, it is initialized before the constructor hands it to
        /// Create.
        /// </summary>
        static readonly Guid _listOfIssuesPaneGuid = new Guid("AB9AC535-E3AB-4BEC-B558-3A8758C509D6");
    }
}
