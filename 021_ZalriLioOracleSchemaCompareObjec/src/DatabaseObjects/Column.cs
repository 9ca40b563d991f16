/*
 * Models one column of a table object, keeping eight yes/no properties as bits of one byte and
 * everything else as plain properties. Flag-backed properties such as Nullable, Hidden and the
 * identity kinds all read and write through a private indexer over that byte, so a new flag needs
 * a new enum bit and a property routed through the indexer. The identity setters keep the three
 * identity kinds mutually exclusive, and ToString prints the whole byte using the enum's flag
 * names.
 */
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
// ReSharper disable InconsistentNaming

// ReSharper disable ParameterHidesMember

// ReSharper disable RedundantNameQualifier
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Column : IColumn
    {
        /// <summary>
        /// Each member is one bit, so all eight fit in a byte and combine with |; because of the
        /// Flags attribute the enum prints its set names, e.g. 0x03 prints as "Nullable, Hidden".
        /// </summary>
        [System.Flags]
        private enum ColumnFlags : byte
        {
            Nullable = 0x01,
            Hidden = 0x02,
            Virtual = 0x04,
            IdentityAlways = 0x08,
            IdentityDefault = 0x10,
            IdentityDefaultOnNull = 0x20,
            UserGenerated = 0x40,
            Fail = 0x80
        }

        /// <summary>
        /// Starts at zero, so every flag-backed property reads false until it is set.
        /// </summary>
        private ColumnFlags m_Flags;
        private readonly string m_Name;
        private readonly int m_ColumnID;
        private readonly ITableObject m_Parent;
        private string m_Comment;

        /// <summary>
        /// When userGenerated is null the UserGenerated bit stays clear, so the column reads as not
        /// user generated; InMemoryMemCompress and InMemoryDefault get their starting values here.
        /// </summary>
        internal Column(ITableObject parent, string name, int columnID, bool? userGenerated = null)
        {
            m_Parent = parent;
            m_Name = name;
            m_ColumnID = columnID;
            if (userGenerated.HasValue)
            {
                UserGenerated = userGenerated.Value;
            }
            InMemoryMemCompress = InMemoryMemCompress.Default;
            InMemoryDefault = true;
        }

        /// <summary>
        /// A read is true only when every bit of flag is set, and a write sets or clears just those
        /// bits. Example: with m_Flags 0x05, this[Hidden] computes 0x05 &amp; 0x02 = 0, which is
        /// false; setting it to true makes 0x07.
        /// </summary>
        private bool this[ColumnFlags flag]
        {
            get { return ((m_Flags & flag) == flag); }
            set
            {
                if (value)
                {
                    m_Flags |= flag;
                }
                else
                {
                    m_Flags &= ~flag;
                }
            }
        }

        #region IColumn-Membres

        public string Name
        {
            get { return m_Name; }
        }

        public int ColumnID
        {
            get { return m_ColumnID; }
        }

        public ITableObject Parent
        {
            get { return m_Parent; }
        }

        public Datatype Datatype { get; set; }

        public bool Nullable
        {
            get { return this[ColumnFlags.Nullable]; }
            internal set { this[ColumnFlags.Nullable] = value; }
        }

        public bool Hidden
        {
            get { return this[ColumnFlags.Hidden]; }
            internal set { this[ColumnFlags.Hidden] = value; }
        }

        public bool UserGenerated
        {
            get { return this[ColumnFlags.UserGenerated]; }
            internal set { this[ColumnFlags.UserGenerated] = value; }
        }

        /// <summary>
        /// Setting true clears IdentityDefault and IdentityDefaultOnNull, so at most one identity
        /// kind holds; setting false clears only this bit and leaves the other two as they were.
        /// </summary>
        public bool IdentityAlways
        {
            get { return this[ColumnFlags.IdentityAlways]; }
            internal set
            {
                this[ColumnFlags.IdentityAlways] = value;
                if (value)
                {
                    this[ColumnFlags.IdentityDefault] = false;
                    this[ColumnFlags.IdentityDefaultOnNull] = false;
                }
            }
        }

        /// <summary>
        /// Backed by the Fail bit, which none of the identity setters touch.
        /// </summary>
        public bool IdentityFail
        {
            get { return this[ColumnFlags.Fail]; }
            internal set { this[ColumnFlags.Fail] = value; }
        }

        /// <summary>
        /// Same exclusion rule as IdentityAlways: setting true clears the other two identity bits.
        /// </summary>
        public bool IdentityDefault
        {
            get { return this[ColumnFlags.IdentityDefault]; }
            internal set
            {
                this[ColumnFlags.IdentityDefault] = value;
                if (value)
                {
                    this[ColumnFlags.IdentityAlways] = false;
                    this[ColumnFlags.IdentityDefaultOnNull] = false;
                }
            }
        }

        /// <summary>
        /// Third member of the exclusive identity group; e.g. after IdentityAlways = true and then
        /// IdentityDefaultOnNull = true, only this bit remains set.
        /// </summary>
        public bool IdentityDefaultOnNull
        {
            get { return this[ColumnFlags.IdentityDefaultOnNull]; }
            internal set
            {
                this[ColumnFlags.IdentityDefaultOnNull] = value;
                if (value)
                {
                    this[ColumnFlags.IdentityAlways] = false;
                    this[ColumnFlags.IdentityDefault] = false;
                }
            }
        }

        public ISequence IdentitySequence { get; set; }

        /// <summary>
        /// Unlike the other flag-backed properties, Virtual has a public setter.
        /// </summary>
        public bool Virtual { get { return this[ColumnFlags.Virtual]; } set { this[ColumnFlags.Virtual] = value;} }

        public ICheckConstraint NotNullConstraint { get; internal set; }

        public string Expression { get; set; }

        public bool DefaultOnNull { get; internal set; }

        public string EvaluateUsing { get; internal set; }

        public string UnusableBefore { get; internal set; }

        public string UnusableBeginningWith { get; internal set; }

        public string Collation { get; internal set; }

        public bool Encrypt { get; internal set; }

        public string EncryptAlgorithm { get; internal set; }

        public string IntegrityAlgorithm { get; internal set; }

        public bool Salt { get; internal set; }

        public bool InMemoryDefault { get; internal set; }

        public bool InMemory { get; internal set; }

        public InMemoryMemCompress InMemoryMemCompress { get; internal set; }

        /// <summary>
        /// A null stored comment reads back as an empty string, so callers never get null here.
        /// </summary>
        public string Comment
        {
            get { return m_Comment ?? string.Empty; }
            set { m_Comment = value; }
        }

        public string FullyQualifiedName
        {
            get { return Utils.StringUtils.QualifyName(Name); }
        }

        #endregion

        #region IDatabaseObject-Members

        /// <summary>
        /// Resolved through Parent on every read, so a column needs a non-null parent before this
        /// is used.
        /// </summary>
        ISchemaCompareDatabase IDatabaseObject.Database
        {
            get { return Parent.Database; }
        }

        #endregion

        /// <summary>
        /// Datatype must be set before calling, because its runtime type name is printed. The Flags
        /// part appears only when some bit is set; e.g. with only Nullable set it appends "
        /// Flags:Nullable".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Column:{0} {1}{2}{3}{4}",
                FullyQualifiedName,
                Datatype.GetType().Name,
                (byte)m_Flags == 0 ? string.Empty : (" Flags:" + m_Flags),
                NotNullConstraint == null ? string.Empty : " NotNullConstraint:" + NotNullConstraint.FullyQualifiedName,
                string.IsNullOrEmpty(Expression) ? string.Empty : " Expression:" + Expression);
        }
    }
}
