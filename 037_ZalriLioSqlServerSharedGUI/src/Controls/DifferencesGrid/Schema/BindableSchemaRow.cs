/*
 * Wraps a schema difference row for grid binding and forwards most left-side and right-side reads
 * to it. Its own state is the user's include choice and whether the filter hides the row. Every
 * write to either flag pushes their conjunction into the wrapped row's Include, so a filtered-out
 * row is passed on as not included while the user's choice is remembered. Unset last-modified
 * dates are shown as empty strings.
 */
using System;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Schema
{
    public class BindableSchemaRow : BindableRow
    {
        private readonly ISchemaDifferenceRow m_SchemaDifferenceRow;
        private bool m_ExcludedByFilter;
        private bool m_Included;

        public BindableSchemaRow(ISchemaDifferenceRow schemaDifferenceRow)
        {
            m_SchemaDifferenceRow = schemaDifferenceRow;
            // The user's choice starts from the wrapped row's current Include, and the filter flag
            // starts as false.
            m_Included = m_SchemaDifferenceRow.Include;
        }

        private const string c_LastModifiedFormatString = @"yyyy-MM-dd HH:mm";

        public override IDifferenceRow DifferenceRow => m_SchemaDifferenceRow;

        public override bool IsIncluded => Include;

        /// <summary>
        /// Only Equal rows count as unsyncable, so selected and excluding-equals counts leave them
        /// out.
        /// </summary>
        public override bool IsSyncable => DifferenceType != SchemaDifferenceType.Equal;

        public SchemaDifferenceType DifferenceType => m_SchemaDifferenceRow.DifferenceType;

        public override string DifferenceTypeDescription => DifferenceType.ToString();

        /// <summary>
        /// Uses the left type name and falls back to the right one when the left side has none,
        /// such as for an object that exists only on the right.
        /// </summary>
        public override string ObjectTypeName => LObjectTypeName ?? RObjectTypeName;


        // === LEFT
        public override bool LExists => m_SchemaDifferenceRow.LExists;

        public override IObjectTypeDescription LObjectTypeDescription => ObjectTypeDescription.GetLeftDescription(m_SchemaDifferenceRow);

        public IObjectTypeDescription GroupingObjectTypeDescription
        {
            get
            {
                // Returns null when there is no wrapped row instead of throwing.
                if (m_SchemaDifferenceRow == null)
                    return null;
                return m_SchemaDifferenceRow.GroupingObjectTypeDescription;
            }
        }

        public override string LObjectTypeName => LObjectTypeDescription?.NameSingular;

        public override string LOwner => m_SchemaDifferenceRow.LOwner;

        /// <summary>
        /// A default DateTime means no date is recorded, so the cell shows an empty string instead
        /// of a placeholder date.
        /// </summary>
        public string LLastModified =>
            m_SchemaDifferenceRow.LLastModified == default(DateTime)
                ? string.Empty
                : m_SchemaDifferenceRow.LLastModified.ToString(c_LastModifiedFormatString);

        public override string LName => m_SchemaDifferenceRow.LName;



        // === INTERMEDIATE
        public override bool ExcludedByFilter
        {
            get => m_ExcludedByFilter;
            set
            {
                m_ExcludedByFilter = value;
                // For example, with Include true, hiding the row sets the wrapped Include to
                // false, and clearing the filter again sets it back to true.
                m_SchemaDifferenceRow.Include = m_Included & !m_ExcludedByFilter;
            }
        }

        /// <summary>
        /// The getter returns the user's choice, not the wrapped value, so the checkbox keeps its
        /// state while the row is filtered out.
        /// </summary>
        public bool Include
        {
            get => m_Included;
            set
            {
                m_Included = value;
                m_SchemaDifferenceRow.Include = m_Included & !m_ExcludedByFilter;
            }
        }



        // === RIGHT
        public override bool RExists => m_SchemaDifferenceRow.RExists;

        public override IObjectTypeDescription RObjectTypeDescription => ObjectTypeDescription.GetRightDescription(m_SchemaDifferenceRow);

        public override string RObjectTypeName => RObjectTypeDescription?.NameSingular;

        public override string ROwner => m_SchemaDifferenceRow.ROwner;

        public override string RName => m_SchemaDifferenceRow.RName;

        public string RLastModified =>
            m_SchemaDifferenceRow.RLastModified == default(DateTime)
                ? string.Empty
                : m_SchemaDifferenceRow.RLastModified.ToString(c_LastModifiedFormatString);


        // === Guards against use of the Equals operator in unexpected ways. This adds NO functionality.
        public bool Equals(ISchemaDifferenceRow other)
        {
            // Equality is delegated to the wrapped row, so the comparison is against the
            // underlying difference row rather than this wrapper.
            return ((IEquatable<ISchemaDifferenceRow>) m_SchemaDifferenceRow).Equals(other);
        }
    }
}
