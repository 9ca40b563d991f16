/*
 * Caches the best filestream unique index chosen for a table pair under given options, with one
 * cache for the target side and one for the source side. Keys are Tuple-based, so two lookups
 * reach the same entry when both tables and the options compare equal. A null result is cached too
 * and is not recomputed.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules
{
    public class FilestreamIndexMemoizer
    {
        private readonly Dictionary<TablePairAndOptions, Index> m_TargetTableCache = new Dictionary<TablePairAndOptions, Index>();
        private readonly Dictionary<TablePairAndOptions, Index> m_SourceTableCache = new Dictionary<TablePairAndOptions, Index>();

        internal Index GetBestFilestreamIndexInTarget(Table target, Table source, ComparisonContext context)
        {
            var options = context.Options;
            Index associatedIndex;
            // The key holds target then source here, and source then target in the other method;
            // separate dictionaries keep the two kinds of entry apart.
            var tableTriple = new TablePairAndOptions(target, source, options);
            if (m_TargetTableCache.TryGetValue(tableTriple, out associatedIndex))return associatedIndex;

            // Only the options, not the whole context, form part of the key, so a later call with
            // a different context but equal options gets the first answer.
            associatedIndex = target.BestFilestreamUniqueIndex(options, context, source);
            m_TargetTableCache.Add(tableTriple, associatedIndex);

            return associatedIndex;
        }

        internal Index GetBestFilestreamIndexInSource(Table source, Table target, Options options)
        {
            Index associatedIndex;
            var tableTriple = new TablePairAndOptions(source, target, options);
            if (m_SourceTableCache.TryGetValue(tableTriple,out associatedIndex))return associatedIndex;
            associatedIndex = source.GetFilestreamUniqueIndexInSource(target,options);
            m_SourceTableCache.Add(tableTriple,associatedIndex);
            return associatedIndex;
        }
        private class TablePairAndOptions : Tuple<Table, Table, Options>
        {
            public TablePairAndOptions(Table table1, Table table2, Options options) : base(table1, table2, options)
            {
            }
        }
}
}
