using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling
{
    /// <summary>
    /// The product's folder under the company's application-data folder (written from the callers:
    /// SqlSourceControlModule binds the one ForProduct makes). The first time this version runs, the
    /// newest earlier version's folder is copied into it, so stored settings carry over.
    /// </summary>
    public sealed class AppDataSettings : IAppDataSettings
    {
        AppDataSettings(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }

        public static AppDataSettings ForProduct(string companyAppDataPath, string productNameAndMajorVersion, IEnumerable<string> productNameAndPreviousMajorVersions)
        {
            var folder = Path.Combine(companyAppDataPath, productNameAndMajorVersion);
            if (!Directory.Exists(folder))
            {
                var previous = productNameAndPreviousMajorVersions.Select(name => Path.Combine(companyAppDataPath, name)).FirstOrDefault(Directory.Exists);
                if (previous != null)
                    CopyTree(previous, folder);
            }
            return new AppDataSettings(folder);
        }

        static void CopyTree(string from, string to)
        {
            SettingsFiles.EnsureTreeExists(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var folder in Directory.GetDirectories(from))
                CopyTree(folder, Path.Combine(to, Path.GetFileName(folder)));
        }
    }
}
