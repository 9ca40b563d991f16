/*
 * Tab choices with explicit values: OnlySpaces = 1, TabsWherePossible = 2, OnlyTabs = 3.
 */
namespace Format.Engine.Formatting.Options
{
    public enum TabBehaviour
    {
        OnlySpaces = 1,
        TabsWherePossible = 2,
        OnlyTabs = 3
    }
}
