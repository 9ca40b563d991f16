/*
 * Lists the possible outcomes of trying to load a saved project file.
 */
namespace ZalriLio.SqlServer.SharedGUI.ProjectChooser
{
    public enum ProjectState
    {
        OK,
        NotFound,
        CouldNotOpen,
        InvalidFile,
        NewerVersion,
        InvalidForThisProduct
    }
}
