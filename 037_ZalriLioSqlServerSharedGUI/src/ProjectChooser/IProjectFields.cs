/*
 * Exposes a project's two data source names, modification date and file name as display strings.
 */
namespace ZalriLio.SqlServer.SharedGUI.ProjectChooser
{
    public interface IProjectFields
    {
        string DataSource1 { get; }

        string DataSource2 { get; }

        string DateModified { get; }

        string FileName { get; }
    }
}
