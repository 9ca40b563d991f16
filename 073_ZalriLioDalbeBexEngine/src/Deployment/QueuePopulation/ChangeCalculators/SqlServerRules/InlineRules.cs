/*
 * Decides whether an index or check constraint is written inside its table's definition rather
 * than as a separate statement, and which indexes a user-defined table type can carry on the
 * target server. Some objects are inlined whatever the options say: those on memory-optimized
 * tables or user-defined table types, and primary keys on tables with a history table. Primary
 * keys and unique constraints are also inlined when InlineTableObjects is on. Create picks the
 * index filter once, from the target's feature set.
 */
using System;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SqlServerRules
{
    internal class InlineRules
    {
        private Options m_Options;
        private readonly Func<Index, bool> m_IndexCanBeDeployedOnType;

        private InlineRules(Options options, Func<Index, bool> indexCanBeDeployedOnType)
        {
            m_Options = options;
            m_IndexCanBeDeployedOnType = indexCanBeDeployedOnType;
        }

        public static InlineRules Create(Options options, IFeatureChecker targetFeatures)
        {
            if (targetFeatures.SupportsArbitraryIndexesOnUserDefinedTableTypes)
            {
                return new InlineRules(options, i => true);
            }
            // Without arbitrary-index support, non-relational indexes pass, and relational ones
            // pass only as a primary key or unique constraint.
            return new InlineRules(options, i => !(i is RelationalIndex) || IsPrimaryKeyOrUniqueConstraint((RelationalIndex)i));
        }
        public bool WillBeInlined(CheckConstraint checkConstraint)
        {
            return m_Options.AreAllEnabled(Options.InlineTableObjects) || MustBeInlined(checkConstraint);
        }

        public bool WillBeInlined(Index index)
        {
            // An index that is not a RelationalIndex is never inlined.
            return index is RelationalIndex 
                && WillBeInlined((RelationalIndex)index);
        }

        public bool WillBeInlined(RelationalIndex index)
        {
            return MustBeInlined(index)
                || (IsPrimaryKeyOrUniqueConstraint(index) && m_Options.AreAllEnabled(Options.InlineTableObjects));
        }

        private static bool MustBeInlined(RelationalIndex index)
        {
            // An index with no parent is never forced inline.
            if (index.Parent == null) return false;

            return IsMemoryOptimizedTable(index.Parent)
                || IsUserDefinedTableType(index.Parent) 
                || IsPrimaryKeyOnATemporalTable(index);
        }

        private static bool IsPrimaryKeyOnATemporalTable(RelationalIndex index)
        {
            // A table counts as temporal here when it has a HistoryTable.
            return index.Parent is Table && ((Table)index.Parent).HistoryTable != null && index.PrimaryKey;
        }

        private static bool IsMemoryOptimizedTable(ViewTableSuperClass parent)
        {
            return parent is Table && ((Table)parent).IsMemoryOptimized;
        }

        private static bool MustBeInlined(CheckConstraint checkConstraint)
        {
            return IsUserDefinedTableType(checkConstraint.Table);
        }

        private static bool IsUserDefinedTableType(ViewTableSuperClass parent)
        {
            return parent is Table && IsUserDefinedTableType((Table)parent);
        }

        private static bool IsUserDefinedTableType(Table indexParentAsTable)
        {
            // A table is treated as a user-defined table type exactly when UserDefinedType is set.
            return indexParentAsTable.UserDefinedType != null;
        }

        internal bool IndexCanBeDeployedOnType(Index i)
        {
            return m_IndexCanBeDeployedOnType(i);
        }
        protected static bool IsPrimaryKeyOrUniqueConstraint(RelationalIndex index)
        {
            return index.PrimaryKey || index.UniqueConstraint;
        }
    }
}
