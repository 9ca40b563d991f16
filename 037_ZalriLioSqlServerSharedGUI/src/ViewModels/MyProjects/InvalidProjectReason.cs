/*
 * Lists why a project is invalid: corrupt, could not open, or other.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
    public enum InvalidProjectReason
    {
        Corrupt,
        CouldNotOpen,
        Other
    }
}
