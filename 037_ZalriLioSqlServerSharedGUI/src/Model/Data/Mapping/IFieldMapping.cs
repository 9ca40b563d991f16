namespace ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping
{
	/// <summary>
	/// Represents a field (column) mapping between two tables or views.
	/// </summary>
	public interface IFieldMapping : System.IComparable<IFieldMapping>
	{
		/// <summary>
		/// Indicates whether the field exists in the left hand table or view.
		/// </summary>
		bool LExists { get; }

		/// <summary>
		/// Indicates whether the field exists in the right hand table or view.
		/// </summary>
		bool RExists { get; }

		/// <summary>
		/// The field in the left hand table or view.
		/// </summary>
		IField LField { get; }

		/// <summary>
		/// The field in the right hand table or view.
		/// </summary>
		IField RField { get; }

		/// <summary>
		/// Indicates whether to include this field mapping in table data comparisons (and synchronizations).
		/// </summary>
		bool Include { get; set; }

		/// <summary>
		/// Indicates whether this field is part of the table comparison key.
		/// </summary>
		bool ComparisonKey { get; set; }

		/// <summary>
		/// The status of this field mapping.
		/// </summary>
		FieldMappingStatus Status { get; }

		/// <summary>
		/// Whether this field can be used as part of a comparison key while matching table data.
		/// </summary>
		bool ValidForMatching { get; }
	}

	/// <summary>
	/// Represents the mapping status of a field mapping.
	/// </summary>
	public enum FieldMappingStatus
	{
		/// <summary>
		/// Success is zero, so an unassigned FieldMappingStatus reads as Success rather than as a
		/// failure.
		/// </summary>
		Success,

		/// <summary>
		/// Unlike TableMappingStatus there is no partial result: a field either compares or it does
		/// not.
		/// </summary>
		UnableToCompare
	}
}
