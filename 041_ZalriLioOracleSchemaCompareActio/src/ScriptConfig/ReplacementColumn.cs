/*
 * Wraps an existing IColumn and answers every member from it, except four that also consult the
 * DifferenceIssues and the setDefault flag given at construction. Nullable and NotNullConstraint
 * change when the issues report HasForceNotNullToNull, Expression can be replaced by an insert
 * value, and ColumnID is fixed at -1. The setters for Datatype, Virtual, Expression and Comment
 * write straight into the wrapped column, so a change made through the wrapper is also seen by
 * anything else holding that column.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.Common.Datatypes;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
    /// <summary>
    /// Represents a column of a different data type to either a source or a target column.
    /// </summary>
    internal sealed class ReplacementColumn : IColumn
    {
        /// <summary>
        /// The wrapped column; every value not overridden below comes from it, and every setter
        /// changes it.
        /// </summary>
        private readonly IColumn m_Column;
        /// <summary>
        /// Queried on each read of Nullable, NotNullConstraint and Expression rather than once at
        /// construction.
        /// </summary>
        private readonly DifferenceIssues m_Issues;
        /// <summary>
        /// Gates the Expression override: when false, HasInsertValue is never even called, because
        /// the &amp;&amp; short-circuits.
        /// </summary>
        private readonly Boolean m_SetDefault;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplacementColumn"/> class.
        /// </summary>
        /// <param name="c">The column to base the replacement off.</param>
        /// <param name="i">Any issues with the replacement column.</param>
        /// <param name="setDefault">True if the column should use the set default value.</param>
        public ReplacementColumn(IColumn c, DifferenceIssues i, Boolean setDefault)
        {
            // Both arguments are required, so a null fails at construction instead of on a later
            // property read.
            if (c == null) throw new ArgumentNullException("c");
            if (i == null) throw new ArgumentNullException("i");
            m_Column = c;
            m_Issues = i;
            m_SetDefault = setDefault;
        }

        #region IColumn Members

        public ISchemaCompareDatabase Database
        {
            get { return m_Column.Database; }
        }

        public string Name
        {
            get { return m_Column.Name; }
        }

        public string FullyQualifiedName
        {
            get { return m_Column.FullyQualifiedName; }
        }

        public ITableObject Parent
        {
            get { return m_Column.Parent; }
        }

        public Datatype Datatype
        {
            get { return m_Column.Datatype; }
            // Writes through to the wrapped column, changing its datatype for every other user of
            // that object.
            set { m_Column.Datatype = value; }
        }

        public bool Nullable
        {
            // Forcing only widens nullability: with HasForceNotNullToNull true the result is true
            // even for a NOT NULL wrapped column; otherwise the wrapped value passes through.
            get { return m_Issues.HasForceNotNullToNull() || m_Column.Nullable; }
        }

        public int ColumnID
        {
            // Always -1, whatever the wrapped column's ID is.
            get { return -1; }
        }

        public ICheckConstraint NotNullConstraint
        {
            get
            {
                // Kept consistent with Nullable: when nullability is forced on, no NOT NULL
                // constraint is returned, so the two members never disagree.
                if (m_Issues.HasForceNotNullToNull())
                {
                    return null;
                }

                return m_Column.NotNullConstraint;
            }
        }

        public bool Hidden
        {
            get { return m_Column.Hidden; }
        }

        public bool UserGenerated
        {
            get { return m_Column.UserGenerated; }
        }

        public bool IdentityAlways
        {
            get { return m_Column.IdentityAlways; }
        }

        public bool IdentityDefault
        {
            get { return m_Column.IdentityDefault; }
        }

        public bool IdentityFail
        {
            get { return m_Column.IdentityFail; }
        }

        public bool IdentityDefaultOnNull
        {
            get { return m_Column.IdentityDefaultOnNull; }
        }

        public ISequence IdentitySequence
        {
            get { return m_Column.IdentitySequence; }
        }

        public bool Virtual
        {
            get { return m_Column.Virtual; }
            set { m_Column.Virtual = value; }
        }

        public string Expression
        {
            get
            {
                string value;
                // Both conditions must hold: setDefault true and HasInsertValue returning true
                // yields the insert value; setDefault false, or no insert value, falls back to the
                // wrapped expression.
                if (m_SetDefault == true && m_Issues.HasInsertValue(out value))
                {
                    return value;
                }

                return m_Column.Expression;
            }
            // The setter changes the wrapped column, but while the insert-value override applies,
            // the getter still returns the insert value rather than what was just set.
            set { m_Column.Expression = value; }
        }

        public bool DefaultOnNull
        {
            get { return m_Column.DefaultOnNull; }
        }

        public bool Encrypt
        {
            get { return m_Column.Encrypt; }
        }

        public string EncryptAlgorithm
        {
            get { return m_Column.EncryptAlgorithm; }
        }

        public string IntegrityAlgorithm
        {
            get { return m_Column.IntegrityAlgorithm; }
        }

        public bool Salt
        {
            get { return m_Column.Salt; }
        }

        public bool InMemoryDefault
        {
            get { return m_Column.InMemoryDefault; }
        }

        public bool InMemory
        {
            get { return m_Column.InMemory; }
        }

        public InMemoryMemCompress InMemoryMemCompress
        {
            get { return m_Column.InMemoryMemCompress; }
        }

        public string EvaluateUsing
        {
            get { return m_Column.EvaluateUsing; }
        }

        public string UnusableBefore
        {
            get { return m_Column.UnusableBefore; }
        }

        public string UnusableBeginningWith
        {
            get { return m_Column.UnusableBeginningWith; }
        }

        public string Collation
        {
            get { return m_Column.Collation; }
        }

        #endregion

        public string Comment
        {
            get { return m_Column.Comment; }
            // Reads from and writes to the wrapped column like the other pass-throughs.
            set { m_Column.Comment = value; }
        }

    }
}
