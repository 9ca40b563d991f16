namespace ZalriLio.SqlServer.SharedGUI.Controls._Resources
{
    /// <summary>
    /// The controls' own resources. No control of this version reads an entry from it: the sync
    /// review page only imports the namespace and takes its images from Properties.Resources.
    /// </summary>
    internal static class Resources
    {
    }
}
