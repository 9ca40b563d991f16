/*
 * Contract for navigating to a given analysis engine issue.
 */
namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.IssueNavigation {
    public interface IIssueNavigator {
        void Navigate(ZalriLio.SqlPrompt.Analysis.Engine.Issues.IAnalysisIssue issue);
    }
}
