/*
 * Exposes one field mapping as a grid row: left and right column names and type names, each an
 * empty string when that side has no field, plus a three-state Include value for the
 * comparison-key column.
 */
using ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	internal class CustomKeyRowDataAdapter
	{
		readonly ComparisonKeyCustomEditor m_Control;
		readonly ITableMapping m_TableMapping;

		public CustomKeyRowDataAdapter( ComparisonKeyCustomEditor control, ITableMapping tableMapping, IFieldMapping fieldMapping )
		{
			m_Control = control;
			FieldMapping = fieldMapping;
			m_TableMapping = tableMapping;
		}

		public IFieldMapping FieldMapping { get; }

		public string LTypeCol
		{
			get { return FieldMapping.LField != null ? FieldMapping.LField.TypeName : string.Empty; }
		}

		public string LColName
		{
			get { return FieldMapping.LField != null ? FieldMapping.LField.Name : string.Empty; }
		}

		/// <summary>
		/// -1 marks a row that can't be a key (no left field, or the mapping is not both Mapped and
		/// valid for matching), 1 a key column, 0 a non-key column.
		/// </summary>
		public int Include
		{
			get
			{
				if (FieldMapping.LField == null || !( FieldMapping.Status == FieldMappingStatus.Mapped && FieldMapping.ValidForMatching ))
					return -1;

				return FieldMapping.ComparisonKey ? 1 : 0;
			}
			set
			{
				// The editor is notified before any check, so ignored writes such as -1 still
				// raise a change.
				m_Control.RaiseValueChanged();

				if (value == -1 || !( FieldMapping.Status == FieldMappingStatus.Mapped && FieldMapping.ValidForMatching ))
					return;

				// Making a column a key also includes it; clearing the key leaves Include as it
				// was.
				if (value == 1)
				{
					FieldMapping.ComparisonKey = true;
					FieldMapping.Include = true;
				}
				else
				{
					FieldMapping.ComparisonKey = false;
				}
			}
		}

		public string RTypeCol
		{
			get { return FieldMapping.RField != null ? FieldMapping.RField.TypeName : string.Empty; }
		}

		public string RColName
		{
			get { return FieldMapping.RField != null ? FieldMapping.RField.Name : string.Empty; }
		}
	}
}
