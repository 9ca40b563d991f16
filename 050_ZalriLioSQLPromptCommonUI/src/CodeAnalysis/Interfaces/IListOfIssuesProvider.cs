using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces
{
    /// <summary>
    /// Shows the list-of-issues pane over the given list (one script's issues, or a folder's from
    /// the bulk analysis).
    /// </summary>
    public interface IListOfIssuesProvider
    {
        void ShowListOfIssuesPane(ListOfIssuesViewModel viewModel);
    }
}
