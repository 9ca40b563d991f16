using Microsoft.Win32;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Finds each Management Studio's install folder as 087's ApplicationOptions does: the
    /// InstallDir value of the release's Tools\Shell key under HKEY_LOCAL_MACHINE (in the 32-bit
    /// view too). A release that is not installed gives null.
    /// </summary>
    public class SqlEditorPathLocator : ISqlEditorPathLocator
    {
        public string GetManagementStudio2005Path() => GetInstallDir("90");
        public string GetManagementStudio2008Path() => GetInstallDir("100");
        public string GetManagementStudio2012Path() => GetInstallDir("110");
        public string GetManagementStudio2014Path() => GetInstallDir("120");
        public string GetManagementStudio2016Path() => GetInstallDir("130");
        public string GetManagementStudio2017Path() => GetInstallDir("140");
        public string GetManagementStudio18Path() => GetInstallDir("150");

        private static string GetInstallDir(string release)
        {
            string key = @"SOFTWARE\Microsoft\Microsoft SQL Server\" + release + @"\Tools\Shell";
            return GetValue(@"HKEY_LOCAL_MACHINE\" + key) ?? GetValue(@"HKEY_LOCAL_MACHINE\" + key.Replace(@"SOFTWARE\", @"SOFTWARE\Wow6432Node\"));
        }

        private static string GetValue(string key) => Registry.GetValue(key, "InstallDir", null) as string;
    }
}
