/*
 * Maps a Product value, whose one member is SqlDependencyTracker, to a directory path.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration {
    internal interface IPathProvider {
        string GetDirectoryPath(Product product);
    }

    internal enum Product {
        SqlDependencyTracker
    }
}
