using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Core.IO.ApplicationData
{
    /// <summary>
    /// The folder under which the add-in keeps its per-user files.
    /// </summary>
    public interface IApplicationDataPath
    {
        string ApplicationDataFolder { get; }
    }

    /// <summary>
    /// A file in the product's folder under the application data folder, by default the current
    /// version's (ProductNameAndMajorVersion). It converts to its full path.
    /// </summary>
    public abstract class ApplicationDataFilePath
    {
        private readonly string _path;

        protected ApplicationDataFilePath(IApplicationDataPath applicationDataPath, string fileName)
            : this(applicationDataPath, ProductInfo.ProductNameAndMajorVersion, fileName)
        {
        }

        protected ApplicationDataFilePath(IApplicationDataPath applicationDataPath, string productDirectory, string fileName)
        {
            _path = System.IO.Path.Combine(applicationDataPath.ApplicationDataFolder, productDirectory, fileName);
        }

        public override string ToString() => _path;

        public static implicit operator string(ApplicationDataFilePath path) => path?._path;
    }
}
