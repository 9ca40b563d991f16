namespace ZalriLio.Installer.Model.Interfaces
{
    /// <summary>
    ///     Specifies when a dependency needs to be installed
    /// </summary>
    public enum When
    {
        /// <summary>
        ///     Instructs that the dependency needs to be installed before the dependent product (i.e. 'manual dependency')
        /// </summary>
        BeforeDependent,
        /// <summary>
        ///     Instructs that the dependency needs to be installed after all products have been installed
        /// </summary>
        AfterAll
    }

    /// <summary>
    /// Defines a dependency on another product
    /// </summary>
    public interface IDependency
    {
        /// <summary>
        /// Decides whether the dependency is installed before its dependent or after every product.
        /// </summary>
        When When { get; }

        /// <summary>
        /// The product that this product depends on
        /// </summary>
        IInstallable Installable { get; }
        
        /// <summary>
        /// Name of the dependency, usable even when Installable has not been resolved.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Whether or not may need to be downloaded
        /// </summary>
        bool IsDownload { get; }
    }
}
