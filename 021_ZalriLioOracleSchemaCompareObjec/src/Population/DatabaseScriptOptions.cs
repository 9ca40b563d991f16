using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population
{
    // Container used for initializing a "database script" i.e. SchemaCompareDatabase created from the contents of a DB scripts folder

    class DatabaseScriptOptions
    {
        public bool DbaMode;
        public bool Restricted;
        public bool ReadImColumnLevel;
        public bool ReadIlmSystemTables;
        public bool CheckForData;
        /// <summary>
        /// Filtering rules applied when the scripts folder is read.
        /// </summary>
        public IFilteringDataSource FilteringDataSource;
        public bool CollationForColumns;
    }
}
