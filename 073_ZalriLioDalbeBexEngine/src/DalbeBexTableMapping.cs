using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A table or view of database one paired with one of database two (either may be missing),
    /// with the pairing of their columns.
    /// </summary>
    public class DalbeBexTableMapping : Mapping<ViewTableSuperClass>
    {
        public DalbeBexTableMapping(ViewTableSuperClass obj1, ViewTableSuperClass obj2, DalbeBexTableMappingStatus status, MappingContext context, bool autoMapColumns)
            : base(obj1, obj2)
        {
            Status = status;
            FieldMappings = new DalbeBexFieldMappings(context, autoMapColumns);
        }

        public DalbeBexTableMapping(ViewTableSuperClass obj1, ViewTableSuperClass obj2, DalbeBexTableMappingStatus status, bool caseSensitive, bool autoMapColumns)
            : this(obj1, obj2, status, new MappingContext(caseSensitive), autoMapColumns)
        {
        }

        protected DalbeBexTableMapping(DalbeBexTableMapping copy)
            : base(copy)
        {
            Status = copy.Status;
            FieldMappings = new DalbeBexFieldMappings(copy.FieldMappings);
        }

        public DalbeBexTableMappingStatus Status { get; set; }

        public DalbeBexFieldMappings FieldMappings { get; }

        public override Mapping<ViewTableSuperClass> Clone()
        {
            return new DalbeBexTableMapping(this);
        }
    }

    /// <summary>
    /// A column of one table paired with a column of the other (either may be missing).
    /// </summary>
    public class DalbeBexFieldMapping : Mapping<IField>
    {
        public DalbeBexFieldMapping(IField obj1, IField obj2, DalbeBexFieldMappingStatus status)
            : base(obj1, obj2)
        {
            Status = status;
        }

        protected DalbeBexFieldMapping(DalbeBexFieldMapping copy)
            : base(copy)
        {
            Status = copy.Status;
        }

        public DalbeBexFieldMappingStatus Status { get; set; }

        public override Mapping<IField> Clone()
        {
            return new DalbeBexFieldMapping(this);
        }
    }

    /// <summary>
    /// The pairing of two tables' columns: by name, and (when columns are mapped automatically)
    /// columns left over are paired when their names differ only in case, spaces or underscores;
    /// those pairs are listed in <see cref="MappingsToWarnAbout"/>.
    /// </summary>
    public sealed class DalbeBexFieldMappings : Mappings<DalbeBexFieldMapping, IField, MappingContext>
    {
        private readonly bool m_AutoMapColumns;

        private static string PrepareString(IField field, bool useFullName, MappingContext context)
        {
            return context.CaseSensitive ? field.Name : field.Name.ToLowerInvariant();
        }

        public DalbeBexFieldMappings(MappingContext context, bool autoMapColumns)
            : base(PrepareString)
        {
            Context = context;
            m_AutoMapColumns = autoMapColumns;
        }

        internal DalbeBexFieldMappings(DalbeBexFieldMappings copy)
            : base(copy)
        {
            m_AutoMapColumns = copy.m_AutoMapColumns;
            MappingsToWarnAbout.AddRange(copy.MappingsToWarnAbout);
        }

        public List<DalbeBexFieldMapping> MappingsToWarnAbout { get; } = new List<DalbeBexFieldMapping>();

        public override DalbeBexFieldMapping Join(IField obj1, IField obj2)
        {
            var mapping = new DalbeBexFieldMapping(obj1, obj2,
                obj1 != null && obj2 != null ? DalbeBexFieldMappingStatus.Success : DalbeBexFieldMappingStatus.UnableToCompare);
            Add(mapping);
            return mapping;
        }

        public void CreateMappings(Fields in1, Fields in2)
        {
            CreateMappings(in1, in2, null, false);
            if (!m_AutoMapColumns || in1 == null || in2 == null)
                return;
            var options = MappingOptions.IgnoreCase | MappingOptions.IgnoreSpaces | MappingOptions.IgnoreUnderscores;
            var onlyIn2 = this.Where(m => m.Obj1 == null).ToList();
            foreach (var left in this.Where(m => m.Obj2 == null).ToList())
            {
                var key = Utils.PrepareString(options, left.Obj1.Name);
                var candidates = onlyIn2.Where(m => Utils.PrepareString(options, m.Obj2.Name) == key).ToList();
                if (candidates.Count != 1)
                    continue;
                var right = candidates[0];
                onlyIn2.Remove(right);
                MappingsToWarnAbout.Add(Join(left.Obj1, right.Obj2));
            }
            Sort();
        }
    }
}
