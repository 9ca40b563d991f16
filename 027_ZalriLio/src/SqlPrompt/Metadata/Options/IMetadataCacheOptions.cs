using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    /// <summary>
    /// Shared interface with the metadata cache.
    /// </summary>
    public interface IMetadataCacheOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether to decrypt encrypted stored procedures.
        /// </summary>
        [Option(DefaultValue = true)]
        bool AttemptDecryption { get; set; }

        /// <summary>
        /// Gets a value indicating whether to cache linked servers.
        /// </summary>
        [Option(DefaultValue = true)]
        bool CacheLinkedServers { get; }

        /// <summary>
        /// Controls whether databases reached through synonyms are cached as well.
        /// </summary>
        bool CacheSynonymDatabases { get; set; }

        /// <summary>
        /// Gets a value indicating whether to decrypt encrypted stored procedures.
        /// </summary>
        bool DecryptionEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether synonyms are enabled.
        /// </summary>
        bool SynonymsEnabled { get; }

        /// <summary>
        /// The maximum number of columns which can be retrieved by an open data reader.
        /// </summary>
        long MaxSupportedColumns { get; set; }

        /// <summary>
        /// Gets the connection timeout, in seconds.
        /// </summary>
        int ConnectionTimeout { get;}

        /// <summary>
        /// Gets the command timeout, in seconds.
        /// </summary>
        int CommandTimeout { get;}

        /// <summary>
        /// Turns suggestions on or off as a whole.
        /// </summary>
        bool PromptSuggestionsEnabled { get; set; }

        /// <summary>
        /// FilterServers picks which of the two lists applies.
        /// </summary>
        ServerFilterList IncludedServersAndDatabases { get; set; }
        ServerFilterList ExcludedServersAndDatabases { get; set; }
        ServerFilterType FilterServers { get; set; }
    }
}
