/*
 * Memoises the two filestream unique-index lookups in FilestreamUtils, so repeated questions about
 * the same table pair and options are answered from a dictionary. Each direction keeps its own
 * cache, and the key orders the tables as the method receives them, so target lookups and source
 * lookups never share an entry. A null result is stored like any other, so a table pair without
 * such an index is not searched again.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules
{
    public class FilestreamIndexCalculator
    {
        internal Index GetBestFilestreamIndexInTarget(Table target, Table source, Options options, ComparisonContext context)
        {
            Index returnIndex;
            var tablePairAndOptions = new TablePairAndOptions(target, source, options);
            if (m_TargetTableCache.TryGetValue(tablePairAndOptions, out returnIndex)) return returnIndex;

            returnIndex = FilestreamUtils.BestFilestreamUniqueIndex(target, options, context, source);
            m_TargetTableCache.Add(tablePairAndOptions, returnIndex);
            return returnIndex;
        }

        internal Index GetBestFilestreamIndexInSource(Table source, Table target, Options options)
        {
            Index returnIndex;
            var tablePairAndOptions = new TablePairAndOptions(source, target, options);
            if (m_SourceTableCache.TryGetValue(tablePairAndOptions, out returnIndex)) return returnIndex;

            returnIndex = FilestreamUtils.GetFilestreamUniqueIndexInSource(source, target, options);

            m_SourceTableCache.Add(tablePairAndOptions, returnIndex);
            return returnIndex;
        }

        /// <summary>
        /// Keyed by (target, source, options).
        /// </summary>
        private readonly Dictionary<TablePairAndOptions, Index> m_TargetTableCache = new Dictionary<TablePairAndOptions, Index>();
        /// <summary>
        /// Keyed by (source, target, options).
        /// </summary>
        private readonly Dictionary<TablePairAndOptions, Index> m_SourceTableCache = new Dictionary<TablePairAndOptions, Index>();

        /// <summary>
        /// A named subclass of Tuple, which gives the cache key Tuple's component-wise equality and
        /// hashing.
        /// </summary>
        private class TablePairAndOptions : Tuple<Table, Table, Options>
        {
            public TablePairAndOptions(Table table1, Table table2, Options options) : base(table1, table2, options) { }
        }
    }
}
