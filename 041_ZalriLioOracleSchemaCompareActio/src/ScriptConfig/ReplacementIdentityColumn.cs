/*
 * Wraps an existing IColumn and passes every member through to it except the two identity flags.
 * IdentityAlways is always false, and IdentityDefault is true whenever the wrapped column has
 * either flag set. Unlike ReplacementColumn, it keeps the wrapped ColumnID, nullability and
 * expression. The setters for Comment, Datatype, Virtual and Expression write into the wrapped
 * column.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.Common.Datatypes;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
    /// <summary>
    /// Provides a column that is to be used in place of an identity column.
    /// </summary>
    internal sealed class ReplacementIdentityColumn : IColumn
    {
        /// <summary>
        /// Source of every value returned here; the setters modify this object directly, so their
        /// changes outlive the wrapper.
        /// </summary>
        private readonly IColumn m_Column;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplacementIdentityColumn"/> class.
        /// </summary>
        /// <param name="c">The column to create the replacement from.</param>
        public ReplacementIdentityColumn(IColumn c)
        {
            // A null column fails here rather than on the first property read.
            if (c == null) throw new ArgumentNullException("c");
            m_Column = c;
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

        public string Comment
        {
            get { return m_Column.Comment; }
            // Writes through, so the wrapped column's comment changes too.
            set { m_Column.Comment = value; }
        }

        public ITableObject Parent
        {
            get { return m_Column.Parent; }
        }

        public Datatype Datatype
        {
            get
            {
                return m_Column.Datatype;
            }
            set
            {
                // Writes through, changing the datatype of the wrapped column itself.
                m_Column.Datatype = value;
            }
        }

        public bool Nullable
        {
            get { return m_Column.Nullable; }
        }

        public int ColumnID
        {
            // Passes the wrapped ID through, unlike ReplacementColumn, which reports -1.
            get { return m_Column.ColumnID; }
        }

        public ICheckConstraint NotNullConstraint
        {
            get { return m_Column.NotNullConstraint; }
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
            // Always false, whatever the wrapped column reports, so a replacement never carries
            // the always flag.
            get { return false; }
        }

        public bool IdentityDefault
        {
            // Folds the always flag into the default flag. Traced: wrapped Always true and Default
            // false gives Always false and Default true here; wrapped both false gives both false,
            // so a non-identity column stays non-identity.
            get { return m_Column.IdentityAlways || m_Column.IdentityDefault; }
        }

        public bool IdentityFail
        {
            // The remaining identity settings, including IdentitySequence, pass through unchanged,
            // so only the always/default choice differs from the wrapped column.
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
            // Writes through to the wrapped column.
            set { m_Column.Virtual = value; }
        }

        public string Expression
        {
            get { return m_Column.Expression; }
            // Writes through; unlike ReplacementColumn there is no insert-value override, so the
            // getter returns what was set.
            set { m_Column.Expression = value; }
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

        public string Collation
        {
            get { return m_Column.Collation; }
        }

        #endregion
    }
}
