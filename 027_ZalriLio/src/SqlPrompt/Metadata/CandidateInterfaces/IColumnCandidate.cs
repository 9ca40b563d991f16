/*
 * Describes a column candidate with its position, owning table, key, identity, computed and
 * nullable flags, and the columns linked to it by foreign keys.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IColumnCandidate : IDbObject, IScalar, IQualifiableCandidate
	{
		int ColumnIndex { get; set; }
		ITableDataType TableOwner { get; }
		IEnumerable<IColumnCandidate> FkRelatedColumns(bool listMultiColFKindividualPairs);

		/// <summary>
		/// DefaultValue only records false as the default for designers and serializers; it does
		/// not set the property's value.
		/// </summary>
		[DefaultValue(false)]
		bool IsPrimaryKeyColumn { get; set; }

		[DefaultValue(false)]
		bool IsForeignKeyColumn { get; set; }

		[DefaultValue(false)]
		bool IsIdentityColumn { get; }

		[DefaultValue(false)]
		bool IsComputedColumn { get; }

		[DefaultValue(false)]
		bool IsNullable { get; }
	}
}
