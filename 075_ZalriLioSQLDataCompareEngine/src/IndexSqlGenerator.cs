/*
 * Produces SQL script text for dropping, adding, disabling and rebuilding indexes and constraints,
 * toggling triggers and adding extended properties on a table or view. Each method forwards to one
 * DataCompareIndexDeploymentSql built in the constructor from the compare options and database
 * version, and returns that generator's string unchanged. The one exception is the disable
 * statement for a relational index, which is formatted here. No other state is kept, so the
 * version passed at construction governs every statement produced.
 */
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal class IndexSqlGenerator
	{
		/// <summary>
		/// Sole delegate for script generation; it is set only in the constructor, so the options
		/// and SQL version stay fixed for the life of this instance.
		/// </summary>
		readonly ZalriLio.DalbeBex.Engine.DataCompareIndexDeploymentSql m_SqlGenerator;

		public IndexSqlGenerator(ZalriLio.DalbeBex.Engine.Options compareOptions, SQLVersion databaseVersion)
		{
			m_SqlGenerator = new ZalriLio.DalbeBex.Engine.DataCompareIndexDeploymentSql(compareOptions,
				databaseVersion);
		}

		internal string AlterTableDropConstraint(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.Index index)
		{
			return m_SqlGenerator.AlterTableDropConstraint(target, index);
		}

		internal string AlterTableDropConstraint(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.ForeignKey foreignKey)
		{
			return m_SqlGenerator.AlterTableDropConstraint(target, foreignKey);
		}

		internal string AlterTableAddConstraint(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.ForeignKey foreignKey)
		{
			return m_SqlGenerator.AlterTableAddConstraint(target, foreignKey);
		}

		/// <summary>
		/// Disabling a foreign key is routed to the wrapped generator's Nocheck method, not to a
		/// method named for disabling.
		/// </summary>
		internal string AlterTableDisableConstraint(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.ForeignKey fk)
		{
			return m_SqlGenerator.AlterTableNocheckConstraint(target, fk);
		}

		internal string DropIndex(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.Index index)
		{
			return m_SqlGenerator.DropIndex(target, index);
		}

		/// <summary>
		/// Built here rather than by the wrapped generator; the name is bracketed, with any "]" in
		/// it doubled.
		/// </summary>
		internal string AlterIndexDisable(ZalriLio.DalbeBex.Engine.RelationalIndex columnStoreIndex,
			ZalriLio.DalbeBex.Engine.ViewTableSuperClass target)
		{
			// For example an index named a]b becomes [a]]b], so a closing bracket in the name
			// cannot end the quoted identifier early; the table name is used exactly as
			// FullyQualifiedName gives it, with no escaping here.
			return string.Format("ALTER INDEX [{0}] ON {1} DISABLE", columnStoreIndex.Name.Replace("]", "]]"),
				target.FullyQualifiedName);
		}

		internal string CreateIndex(ZalriLio.DalbeBex.Engine.RelationalIndex relIndex,
			ZalriLio.DalbeBex.Engine.ViewTableSuperClass target)
		{
			return m_SqlGenerator.CreateIndex(relIndex, target);
		}

		internal string AlterTableAddIndex(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.RelationalIndex relIndex)
		{
			return m_SqlGenerator.AlterTableAddIndex(target, relIndex);
		}

		/// <summary>
		/// Spatial and XML indexes go through the same CreateIndex name as relational ones; the
		/// compiler picks the overload from the argument's static type.
		/// </summary>
		internal string CreateSpatialIndex(ZalriLio.DalbeBex.Engine.SpatialIndex spatIdx,
			ZalriLio.DalbeBex.Engine.ViewTableSuperClass target)
		{
			return m_SqlGenerator.CreateIndex(spatIdx, target);
		}

		internal string CreateXmlIndex(XmlIndex index, ZalriLio.DalbeBex.Engine.ViewTableSuperClass target)
		{
			return m_SqlGenerator.CreateIndex(index, target);
		}

		internal string AlterTableEnableTrigger(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.Trigger trigger)
		{
			return m_SqlGenerator.AlterTableEnableTrigger(target, trigger);
		}

		internal string AlterIndexRebuild(ZalriLio.DalbeBex.Engine.RelationalIndex columnStoreindex,
			ZalriLio.DalbeBex.Engine.ViewTableSuperClass target)
		{
			return m_SqlGenerator.AlterIndexRebuild(columnStoreindex, target);
		}

		internal string AlterTableDisableTrigger(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.Trigger trigger)
		{
			return m_SqlGenerator.AlterTableDisableTrigger(target, trigger);
		}

		/// <summary>
		/// skipIntegrityChecks is passed through untouched; how it changes the restored constraint
		/// is decided by the wrapped generator.
		/// </summary>
		public string RestoreConstraintEnabledness(ZalriLio.DalbeBex.Engine.ViewTableSuperClass target,
			ZalriLio.DalbeBex.Engine.ForeignKey key, bool skipIntegrityChecks)
		{
			return m_SqlGenerator.RestoreConstraintEnabledness(target, key, skipIntegrityChecks);
		}

		public string AddExtendedProperty(ZalriLio.DalbeBex.Engine.ViewTableSuperClass vtsc,
			ZalriLio.DalbeBex.Engine.ExtendedProperty extendedProperty)
		{
			return m_SqlGenerator.AddExtendedProperty(vtsc, extendedProperty);
		}
	}
}
