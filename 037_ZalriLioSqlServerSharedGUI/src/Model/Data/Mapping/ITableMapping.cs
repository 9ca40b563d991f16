using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping
{
	/// <summary>
	/// Represents a table or view mapping between two tables or views.
	/// </summary>
	public interface ITableMapping : System.IComparable<ITableMapping>
	{
		/// <summary>
		/// The table constraint to filter records from the left side table or view.
		/// </summary>
		string LWhereClause { get; set; }

		/// <summary>
		/// The table constraint to filter records from the right side table or view.
		/// </summary>
		string RWhereClause { get; set; }

		/// <summary>
		/// The table or view in the left hand database.
		/// </summary>
		ITableView LObject { get; }

		/// <summary>
		/// The table or view in the right hand database.
		/// </summary>
		ITableView RObject { get; }

		/// <summary>
		/// Indicates whether to include this table or view mapping in table data comparisons (and synchronizations).
		/// </summary>
		bool Include { get; set; }

		/// <summary>
		/// The status of this table mapping.
		/// </summary>
		TableMappingStatus Status { get; }

		/// <summary>
		/// A collection of messages associated with this table mapping.
		/// </summary>
		IList<IMessage> Messages { get; }

		/// <summary>
		/// Read-only. The mapping changes only through UseIndexForMapping and ClearMapping.
		/// </summary>
		bool HasMapping { get; }

		/// <summary>
		/// The field mappings collection.
		/// </summary>
		IMappingList<IFieldMapping, IField> FieldMappingsList { get; }

		/// <summary>
		/// The currently selected index mapping used to define the table mapping.
		/// </summary>
		IIndexMapping IndexMapping { get; }

		/// <summary>
		/// A collection of all index mappings for this table mapping.
		/// </summary>
		IEnumerable<IIndexMapping> IndexMappings { get; }

		/// <summary>
		/// Selects the specified index mapping to define the table mapping.
		/// </summary>
		/// <param name="im">The new index mapping.</param>
		void UseIndexForMapping(IIndexMapping im);

		/// <summary>
		/// Removes the current table mapping.
		/// </summary>
		void ClearMapping();
	}

	/// <summary>
	/// Represents the mapping status of a table mapping.
	/// </summary>
	public enum TableMappingStatus
	{
		/// <summary>
		/// Success is zero, so an unassigned TableMappingStatus reads as Success.
		/// </summary>
		Success,

		/// <summary>
		/// Value 1. Numeric order does not track outcome: PartialSuccess comes after this, at 2.
		/// </summary>
		UnableToCompare,

		/// <summary>
		/// Added last, so sorting by value puts partial results after UnableToCompare.
		/// </summary>
		PartialSuccess
	}
}
