/*
 * Ways to group analysis issues: none, by issue, or by path.
 */
namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis {
    public enum IssueGroupingType {
        None = 0,
        Issue = 1,
        Path = 2,
    }
}
