/*
 * Pairs tables or views from two sides by a name key, and builds one DalbeBexTableMapping for each
 * pair or for each object found on only one side. Join sets the table's status, fills its field
 * mappings from the columns, and adds it to the collection. Split and Join both clear
 * IsTrivialMapping. ShouldInclude can narrow the pairing to a given owner when it is passed a
 * two-element string array.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    public class DalbeBexTableMappings : Mappings<DalbeBexTableMapping, ViewTableSuperClass, MappingContext>
    {
        /// <summary>
        /// Passed to every DalbeBexTableMapping that Join creates.
        /// </summary>
        private readonly bool m_AutoMapColumns;

        /// <summary>
        /// A TrivialMapping is one which has different Messages than those which are created by
        /// throwing in a null as either source or target.
        /// </summary>
        public bool IsTrivialMapping
        {
            get { return m_IsTrivialMapping; }
            internal set { m_IsTrivialMapping = value; }
        }
        /// <summary>
        /// Starts true and is only set to false by Split or Join.
        /// </summary>
        private bool m_IsTrivialMapping = true;

        /// <summary>
        /// The key is the bare Name, lowercased when the comparison is case-insensitive, and
        /// useFullName is ignored. So "Orders" and "orders" get the same key when case-insensitive,
        /// even if their owners differ.
        /// </summary>
        private static string PrepareString(ViewTableSuperClass obj, bool useFullName, MappingContext context)
        {
            return context.CaseSensitive ? obj.Name : obj.Name.ToLower();
        }

        public DalbeBexTableMappings(bool caseSensitive, bool autoMapColumns = true)
            : base(PrepareString)
        {
            m_AutoMapColumns = autoMapColumns;
            Context = new MappingContext(caseSensitive);
        }

        /// <summary>
        /// Copies the auto-map setting when the source is a DalbeBexTableMappings, and uses true
        /// otherwise. The null check runs only after the base constructor has already received
        /// tableMappings.
        /// </summary>
        public DalbeBexTableMappings(Mappings<DalbeBexTableMapping, ViewTableSuperClass, MappingContext> tableMappings)
            : base(tableMappings)
        {
            if (tableMappings == null)
                throw new ArgumentNullException("tableMappings");
            var source = tableMappings as DalbeBexTableMappings;
            m_AutoMapColumns = source == null || source.m_AutoMapColumns;
        }

        /// <summary>
        /// A null extra includes every pair. Otherwise extra must be a string array whose index 0
        /// is the owner expected on side one and index 1 the owner expected on side two. When both
        /// objects are present, obj2 is assigned last, so only its owner is checked, against index
        /// 1. Both strings are prepared with the same case option before the comparison.
        /// </summary>
        protected override bool ShouldInclude(ViewTableSuperClass obj1, ViewTableSuperClass obj2, object extra)
        {
            if (obj1 == null && obj2 == null)
            {
                throw new MappingException("ShouldInclude() called with null arguments.");
            }

            if (extra == null)
                return true;

            var proceed = (string[])extra;
            string owner = null;
            string lookup = null;
            if (obj1 != null) { owner = obj1.Owner; lookup = proceed[0]; }
            if (obj2 != null) { owner = obj2.Owner; lookup = proceed[1]; }
            var options = Context.CaseSensitive ? MappingOptions.CaseSensitive : MappingOptions.CaseInsensitive;
            owner = Utils.PrepareString(options, owner);
            lookup = Utils.PrepareString(options, lookup);
            return owner.Equals(lookup);
        }

        /// <summary>
        /// Given two lists of tables, compares them and finds tables that match.
        /// </summary>
        public void CreateMappings(Tables in1, Tables in2)
        {
            // Public overloads pass a null extra, so no owner filtering takes place.
            CreateMappings(in1, in2, null, true);
        }

        /// <summary>
        /// Lets internal callers pass the owner-filter array and the useFullName flag.
        /// </summary>
        internal void CreateMappingsInternal(Tables in1, Tables in2, object extra, bool useFullName)
        {
            CreateMappings(in1, in2, extra, useFullName);
        }

        /// <summary>
        /// Given two lists of views, compares them and finds views that match.
        /// </summary>
        public void CreateMappings(Views in1, Views in2)
        {
            CreateMappings(in1, in2, null, true);
        }

        /// <summary>
        /// Marks the set as non-trivial before the base class splits the mapping.
        /// </summary>
        public override void Split(DalbeBexTableMapping old1)
        {
            IsTrivialMapping = false;
            base.Split(old1);
        }

        public override DalbeBexTableMapping Join(ViewTableSuperClass obj1, ViewTableSuperClass obj2)
        {
            IsTrivialMapping = false;
            DalbeBexTableMapping tableToAdd;
            if (obj1 == null && obj2 == null)
            {
                throw new ArgumentException("TableMappings.Join must called with ViewTableSuperClass arguments.");
            }

            // Only a pair with both sides present starts as Success. A one-sided object is
            // UnableToCompare.
            if (obj1 != null && obj2 != null)
            {
                tableToAdd = new DalbeBexTableMapping(obj1, obj2,
                                                         DalbeBexTableMappingStatus.Success, Context, m_AutoMapColumns);
            }
            else
            {
                tableToAdd = new DalbeBexTableMapping(obj1, obj2,
                                                        DalbeBexTableMappingStatus.UnableToCompare, Context,
                                                        m_AutoMapColumns);
            }

            // A source-only table gets a field mapping for each source column, paired against
            // null.
            if (tableToAdd.Obj2 == null)
            {
                // create a dummy table mapping for each field;
                tableToAdd.FieldMappings.CreateMappings(tableToAdd.Obj1.Fields, null);
            }
            else if (obj1 == null) // table only exists in the target db, so create a null field mapping
            {
                tableToAdd.FieldMappings.CreateMappings(null, tableToAdd.Obj2.Fields);
            }
            else
            {
                tableToAdd.FieldMappings.CreateMappings(tableToAdd.Obj1.Fields, tableToAdd.Obj2.Fields);

                // Adds one message listing every field mapping the field matcher flagged.
                if (tableToAdd.FieldMappings.MappingsToWarnAbout.Count > 0) {
                    tableToAdd.Messages.Add(new FieldMappingBestMatchMessage(tableToAdd.Obj1, tableToAdd.FieldMappings.MappingsToWarnAbout));
                }

                // Success is downgraded to PartialSuccess as soon as any field mapping is
                // unsuccessful or excluded. The loop stops at the first such field.
                if (tableToAdd.Status == DalbeBexTableMappingStatus.Success)
                {
                    foreach (var fieldMapping in tableToAdd.FieldMappings)
                    {
                        if (fieldMapping.Status != DalbeBexFieldMappingStatus.Success || !fieldMapping.Include)
                        {
                            tableToAdd.Status = DalbeBexTableMappingStatus.PartialSuccess;
                            break;
                        }
                    }
                }
            }
            // The mapping is added to this collection before it is returned to the caller.
            Add(tableToAdd);
            return tableToAdd;
        }
    }
}
