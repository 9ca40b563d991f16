using System.Runtime.CompilerServices;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Whether a scripts folder is brought to the latest version from source control before it is
    /// registered (the command line's and the project settings' "get latest version"). Kept beside
    /// the FolderDataSource, which has no field for it in this version; off until set.
    /// </summary>
    public static class FolderDataSourceLatestVersion
    {
        private static readonly ConditionalWeakTable<FolderDataSource, StrongBox<bool>> s_GetLatestVersion = new ConditionalWeakTable<FolderDataSource, StrongBox<bool>>();

        extension(FolderDataSource folder)
        {
            public bool GetLatestVersion
            {
                get { return s_GetLatestVersion.TryGetValue(folder, out StrongBox<bool> box) && box.Value; }
                set { s_GetLatestVersion.GetValue(folder, f => new StrongBox<bool>()).Value = value; }
            }
        }
    }
}
