namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Provides the paths to the various SQL editor tools (SSMS, SSMSExpress, etc) on this machine.
    /// </summary>
    public interface ISqlEditorPathLocator
    {
        /// <summary>
        /// One lookup per Management Studio release. Releases from 18 on are numbered by release
        /// rather than by year.
        /// </summary>
        string GetManagementStudio2016Path();
        string GetManagementStudio2014Path();
        string GetManagementStudio2012Path();
        string GetManagementStudio2008Path();
        string GetManagementStudio2005Path();
        string GetManagementStudio2017Path();
        string GetManagementStudio18Path();
    }
}
