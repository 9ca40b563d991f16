using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Represents the CheckConstraints within a database.
    /// </summary>
    public sealed class CheckConstraints : SerializableDatabaseObjectCollection<CheckConstraint>
    {
        private Table m_Table;

        /// <summary>
        /// Serialisation constructor
        /// </summary>
        internal CheckConstraints(NullableBinaryReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// This overload sets no table, so Add cannot fill in a missing Table and those items need
        /// their Table set by other means.
        /// </summary>
        internal CheckConstraints(bool caseSensitive)
            : base(caseSensitive)
        { }

        internal CheckConstraints(Table table, bool caseSensitive)
            : base(caseSensitive)
        {
            m_Table = table;
        }

        protected internal override void SerializeItem(CheckConstraint value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override CheckConstraint DeserializeItem(NullableBinaryReader reader)
        {
            return new CheckConstraint(reader);
        }

        internal IEnumerable<EqualityDifference> CompareWith(CheckConstraints targetConstraints, ComparisonContext context)
        {
            // Constraints are matched between source and target by name, with system-named ones
            // resolved through the options-aware match.
            return ListComparisonUtils.CompareLists<CheckConstraint, CheckConstraint, CheckConstraints>(
                    this,
                    targetConstraints,
                    CheckConstraintMatchKeyToObject,
                    CheckConstraintMatchKeyToName,
                    (haystack, needle) => IDatabaseObjectExtensionMethods.GetMatchForSystemNameableObject(haystack, needle, context.Options),
                    "Check constraint",
                    context);
        }

        private static Func<CheckConstraint, CheckConstraint> CheckConstraintMatchKeyToObject = (checkConstraint => checkConstraint);
        private static Func<CheckConstraint, string> CheckConstraintMatchKeyToName = (checkConstraint => checkConstraint.Name);

        /// <summary>
        /// After deserialisation the collection will not be registered with the parent Table object and
        /// its objects will not have a Table property. This method sets up the collection and its objects
        /// to complete the deserialisation.
        /// </summary>
        /// <param name="table">The reparent Table.</param>
        public void PatchUpAfterDeserialization(Table table)
        {
            // The table must be set on each item before the base patch-up runs, because the keys
            // are built from value.Table.
            m_Table = table;
            foreach (var item in this)
            {
                item.PatchUpAfterDeserialization(table);
            }
            PatchUpAfterDeserialization();
            // The collection is then sorted by definition text, so constraints come out in a
            // stable order regardless of their snapshot order.
            Sort();
        }

        protected internal override string GetKey(CheckConstraint value)
        {
            return ConstraintKey(value);
        }

        /// <summary>
        /// Add a new checkconstraint to the collection and set its Table property to table if its currently null.
        /// </summary>
        /// <param name="value">The checkconstraint to add.</param>
        public override void Add(CheckConstraint value)
        {
            // A Table that is already set is left alone; the collection's table only fills in a
            // missing one.
            if (value.Table == null && m_Table != null)
                value.Table = m_Table;

            base.Add(value);
        }

        protected override string GetObjectNameForException(CheckConstraint value)
        {
            return String.Format("{0}.{1}", value.Table.FullyQualifiedName, value.Name);
        }

        /// <summary>
        /// The key joins the table's qualified name and the constraint name with a NUL character,
        /// which keeps keys of different tables apart when the names would otherwise run together.
        /// </summary>
        private static string ConstraintKey(CheckConstraint value)
        {
            return value.Table.FullyQualifiedName + "\0" + value.Name;                
        }

        /// <summary>
        /// Retrieves a checkconstraint from the collection by name.
        /// </summary>
        /// <remarks>
        /// The name is assumed to be from the default schema.
        /// </remarks>
        /// <param name="name">The name of the checkconstraint to fetch. This is either of the form [checkconstraintname] or checkconstraintname.</param>
        /// <returns></returns>
        public override CheckConstraint this[string name]
        {
            get
            {
                // Needs m_Table to be set; a collection built without a table has none until
                // PatchUpAfterDeserialization sets it.
                return base[m_Table.FullyQualifiedName + "\0" + name];
            }
        }

        /// <summary>
        /// Retrieves a checkconstraint from the collection by name.
        /// </summary>
        /// <remarks>
        /// The checkconstraint is assumed to belong to the specified table.
        /// </remarks>
        /// <param name="table">The table to which the checkconstraint is assumed to belong.</param>
        /// <param name="name">The name of the checkconstraint to fetch. This is either of the form [checkconstraintname] or checkconstraintname.</param>
        /// <returns></returns>

        public CheckConstraint this[Table table, string name]
        {
            get
            {
                return base[table.FullyQualifiedName + "\0" + name];
            }
        }

        internal void Sort()
        {
            InnerList.Sort(new CheckConstraint.Comparer());
        }
    }
}
