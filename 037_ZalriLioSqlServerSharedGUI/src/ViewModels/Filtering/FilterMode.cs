/*
 * Chooses whether a filter condition excludes or includes the objects it matches.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
    public enum FilterMode
    {
        ExcludeIf,
        IncludeIf
    }
}
