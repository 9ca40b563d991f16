/*
 * Three indenting modes, from only spaces through mixed to only tabs.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public enum TabIndentingBehaviour
    {
        UseOnlySpaces,
        UseTabsWherePossible,
        UseOnlyTabs
    }

}
