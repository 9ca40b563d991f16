using ZalriLio.SqlPrompt.Engine.Cache;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    /// <summary>
    /// The add-in's loaded suggestion databases, as the error dialogs' "clear cache" sees them.
    /// </summary>
    public static class DbUtils
    {
        /// <summary>
        /// Drops every database's metadata from the shared cache; each is loaded again when next used.
        /// </summary>
        public static void UnloadAllDatabases() => MetaDataCache.GetCache().Clear();
    }
}
