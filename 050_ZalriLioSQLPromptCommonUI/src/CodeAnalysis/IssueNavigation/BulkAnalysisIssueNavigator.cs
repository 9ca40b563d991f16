/*
 * Takes the user to an issue found by bulk analysis by asking the service source to open the
 * issue's file at the start line and column of the issue's area.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.IssueNavigation
{
    internal sealed class BulkAnalysisIssueNavigator: IIssueNavigator
    {
        private readonly IServiceSource _serviceSource;

        public BulkAnalysisIssueNavigator(IServiceSource serviceSource)
        {
            _serviceSource = serviceSource;
        }
        
        public void Navigate(IAnalysisIssue issue)
        {
            // The issue path is passed as both of OpenFile's first two arguments.
            _serviceSource.OpenFile(issue.Path, issue.Path, issue.Area.Start.Line, issue.Area.Start.Column);
        }
    }
}
