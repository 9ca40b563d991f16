using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO;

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
                    DirectoryUtils.CopyDirectory(previous, folder);
            }
            return new AppDataSettings(folder);
        }
    }
}
