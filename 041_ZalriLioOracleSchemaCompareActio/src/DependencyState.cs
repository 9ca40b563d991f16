/*
 * Pairs a database comparison, fixed at construction, with a set of pairs of schema object
 * differences, and exposes both through getters.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
	internal sealed class DependencyState
	{
		private readonly DatabaseComparison m_Comparison;

		/// <summary>
		/// Starts empty and is never replaced, so the getter always returns this same instance and
		/// callers fill it directly.
		/// </summary>
		private readonly Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>> m_DependencyObjs =
			new Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>>();

		public DependencyState(DatabaseComparison c)
		{
			m_Comparison = c;
		}

		public DatabaseComparison Comparison
		{
			get { return m_Comparison; }
		}

		public Set<Tuple<ISchemaObjectDifference, ISchemaObjectDifference>> DependencyObjects
		{
			get { return m_DependencyObjs; }
		}
	}
}
