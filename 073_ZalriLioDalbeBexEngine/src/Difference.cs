using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// How an object of the first database stands against its counterpart in the second. The
    /// older names (Identical, Unchanged, NotInTwo/NotInOne, Added, Removed) are the same values under other names;
    /// where a value is written as text, it goes by its first name (Equal, Different, OnlyIn1, OnlyIn2).
    /// </summary>
    public enum DifferenceType
    {
        Equal,
        Different,
        OnlyIn1,
        OnlyIn2,
        Identical = Equal,
        Unchanged = Equal,
        NotInTwo = OnlyIn1,
        NotInOne = OnlyIn2,
        Added = OnlyIn1,
        Removed = OnlyIn2
    }

    /// <summary>
    /// One object compared across two databases: the object on each side (null on the side where
    /// it is missing), how they stand, and whether the user selected it for deployment.
    /// </summary>
    public sealed class Difference : ZalriLio.Shared.ComparisonInterfaces.IDifference, IDatabaseObjectDifference<IDatabaseObject>
    {
        internal Difference(IDatabaseObject objectIn1, IDatabaseObject objectIn2, DifferenceType type, bool selected = true)
        {
            ObjectIn1 = objectIn1;
            ObjectIn2 = objectIn2;
            Type = type;
            Selected = selected && type != DifferenceType.Equal;
        }

        /// <summary>
        /// A copy whose objects can be replaced (by their counterparts in a mapped database) while
        /// the original stays as it was; the copy remembers the original.
        /// </summary>
        internal Difference(Difference original)
        {
            ObjectIn1 = original.ObjectIn1;
            ObjectIn2 = original.ObjectIn2;
            Type = original.Type;
            Selected = original.Selected;
            SelectedAsDependency = original.SelectedAsDependency;
            MustRebuildTo1 = original.MustRebuildTo1;
            MustRebuildTo2 = original.MustRebuildTo2;
            OriginalDifference = original.OriginalDifference ?? original;
            Context = original.Context;
        }

        /// <summary>
        /// The options and table mapping the two objects were compared under.
        /// </summary>
        public ComparisonContext Context { get; internal set; }

        public IDatabaseObject ObjectIn1 { get; internal set; }

        public IDatabaseObject ObjectIn2 { get; internal set; }

        public DifferenceType Type { get; internal set; }

        public bool Selected { get; set; }

        /// <summary>
        /// Set while deploying when the object was not selected but a selected one depends on it.
        /// </summary>
        public bool SelectedAsDependency { get; internal set; }

        /// <summary>
        /// Set while deploying when a planned change touches the object though it was not selected.
        /// </summary>
        public bool SelectedImplicity { get; set; }

        internal bool MustRebuildTo1 { get; set; }

        internal bool MustRebuildTo2 { get; set; }

        /// <summary>
        /// The difference this one was copied from, or null for an original.
        /// </summary>
        internal Difference OriginalDifference { get; }

        internal static Difference GetOriginalDifference(Difference difference)
        {
            return difference.OriginalDifference ?? difference;
        }

        private IDatabaseObject AnyObject => ObjectIn1 ?? ObjectIn2;

        /// <summary>
        /// The object on the other side from the given one.
        /// </summary>
        internal IDatabaseObject GetPairedDbObject(IDatabaseObject obj) => ReferenceEquals(obj, ObjectIn1) ? ObjectIn2 : ObjectIn1;

        public ObjectType DatabaseObjectType => AnyObject.ObjectType;

        private string m_Name;

        /// <summary>
        /// The full name of the object; a mapped copy is given the name of its mapped object.
        /// </summary>
        public string Name
        {
            get { return m_Name ?? AnyObject.FullyQualifiedName; }
            internal set { m_Name = value; }
        }

        public override string ToString()
        {
            return DatabaseObjectType + " " + Name + ": " + Type;
        }
    }

    /// <summary>
    /// The result of comparing two databases: one <see cref="Difference"/> per object found in
    /// either, with the mappings used to pair them.
    /// </summary>
    public sealed class Differences : IDifferences
    {
        private readonly List<Difference> m_Differences = new List<Difference>();
        private readonly Dictionary<IDatabaseObject, Difference> m_ByObject = new Dictionary<IDatabaseObject, Difference>();

        internal Differences(bool caseSensitive, DalbeBexOwnerMappings ownerMappings, DalbeBexTableMappings tableMappings, bool mappedDifferences)
        {
            CaseSensitive = caseSensitive;
            OwnerMappings = ownerMappings;
            TableMappings = tableMappings;
            IsMappedCopy = mappedDifferences;
        }

        public bool CaseSensitive { get; }

        public DalbeBexOwnerMappings OwnerMappings { get; }

        public DalbeBexTableMappings TableMappings { get; }

        /// <summary>
        /// True for a copy made against an owner-mapped database.
        /// </summary>
        internal bool IsMappedCopy { get; }

        /// <summary>
        /// The copy made against the owner-mapped database; null while the owner mappings are
        /// trivial, and the differences are then used as they are.
        /// </summary>
        public Differences MappedDifferences { get; internal set; }

        public Database Database1 { get; internal set; }

        public Database Database2 { get; internal set; }

        /// <summary>
        /// The object of database one being renamed, when the comparison was made for a rename.
        /// </summary>
        internal IDatabaseObject ObjectToRename { get; set; }

        public int Count => m_Differences.Count;

        public bool AreAllEqual => m_Differences.All(d => d.Type == DifferenceType.Equal);

        internal void Add(Difference difference)
        {
            m_Differences.Add(difference);
            if (difference.ObjectIn1 != null && !m_ByObject.ContainsKey(difference.ObjectIn1))
                m_ByObject.Add(difference.ObjectIn1, difference);
            if (difference.ObjectIn2 != null && !m_ByObject.ContainsKey(difference.ObjectIn2))
                m_ByObject.Add(difference.ObjectIn2, difference);
        }

        /// <summary>
        /// The difference holding the object (on either side), or null.
        /// </summary>
        public Difference GetDifferenceFromObject(IDatabaseObject obj)
        {
            Difference difference;
            return obj != null && m_ByObject.TryGetValue(obj, out difference) ? difference : null;
        }

        public bool IsSelected(IDatabaseObject obj)
        {
            var difference = GetDifferenceFromObject(obj);
            return difference != null && difference.Selected;
        }

        public bool IsSelectedOrIsDependent(IDatabaseObject obj)
        {
            var difference = GetDifferenceFromObject(obj);
            return difference != null && (difference.Selected || difference.SelectedAsDependency);
        }

        public IDatabaseObject GetRenamedObject()
        {
            return ObjectToRename;
        }

        public IEnumerator<Difference> GetEnumerator()
        {
            return m_Differences.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
