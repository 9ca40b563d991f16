/*
 * A schema difference row that adds a difference type, a mapping message, a last-modified time for
 * each side and the object type it groups under. It builds textual and detailed differences on
 * demand and supports equality with other schema rows.
 */
using System;

using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Model.Schema
{
	public interface ISchemaDifferenceRow : IDifferenceRow, IEquatable<ISchemaDifferenceRow>
	{
		SchemaDifferenceType DifferenceType { get; }

		string MappingMessage { get; }

		DateTime LLastModified { get; }

		DateTime RLastModified { get; }

		IObjectTypeDescription GroupingObjectTypeDescription { get; }

		ITextualDifferences CreateTextualDifferences();

		DetailedDiffsResult CreateDetailedDifferences();
	}
}
