using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using System.Threading;

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.DatabaseFromFolderPopulator
{
    /// <summary>
    /// This reads a scripts folder into a cache. Population can be stopped early through the
    /// cancellation token.
    /// </summary>
    public interface IDatabaseFromFolderPopulator
    {
        /// <summary>
        /// Builds a <see cref="CacheResult"/> from a folder of sql scripts
        /// </summary>
        /// <param name="path">The path of the folder containing sql scripts</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> that may be used to cancel the population of the cache</param>
        CacheResult Populate(string path, CancellationToken cancellationToken);
    }
}
