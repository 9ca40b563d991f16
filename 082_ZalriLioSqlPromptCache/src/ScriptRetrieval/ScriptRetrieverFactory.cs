using System;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.ScriptRetrieval
{
    /// <summary>
    /// Gives a database its script retriever. The retriever that reads the definitions of
    /// encrypted objects from data pages is not in this tree; every server gets the retriever that
    /// reads definitions with a query, so PageReaderException, the warning the database reports
    /// when page reading could not be set up, stays null.
    /// </summary>
    internal class ScriptRetrieverFactory
    {
        private readonly IMetadataCacheOptions _cacheOptions;

        public ScriptRetrieverFactory(IMetadataCacheOptions cacheOptions)
        {
            _cacheOptions = cacheOptions;
        }

        public Exception PageReaderException { get; private set; }

        public IScriptRetriever GetScriptRetriever(ServerVersion serverVersion, string connectionString, string databaseName)
        {
            return new AzureScriptRetriver(_cacheOptions, connectionString);
        }
    }
}
