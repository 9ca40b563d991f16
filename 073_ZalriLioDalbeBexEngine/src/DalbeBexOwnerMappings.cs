using System;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The pairing of the owners (schemas) of two databases, by name, and through it the pairing
    /// of their tables and views: a table is paired with the table of the same name whose owner is
    /// mapped to its owner.
    /// </summary>
    public sealed class DalbeBexOwnerMappings : Mappings<Mapping<IOwner>, IOwner, MappingContext>, IDisposable
    {
        private readonly bool m_AutoMapColumns;

        private static string PrepareString(IOwner owner, bool useFullName, MappingContext context)
        {
            return context.CaseSensitive ? owner.Name : owner.Name.ToLowerInvariant();
        }

        public DalbeBexOwnerMappings(bool caseSensitive, bool autoMapColumns = true)
            : base(PrepareString)
        {
            Context = new MappingContext(caseSensitive);
            m_AutoMapColumns = autoMapColumns;
            TableMappings = new DalbeBexTableMappings(caseSensitive, autoMapColumns);
        }

        /// <summary>
        /// A copy that can be changed without changing these mappings.
        /// </summary>
        public DalbeBexOwnerMappings(DalbeBexOwnerMappings copy)
            : base(copy)
        {
            m_AutoMapColumns = copy.m_AutoMapColumns;
            Database1 = copy.Database1;
            Database2 = copy.Database2;
            TableMappings = new DalbeBexTableMappings(copy.TableMappings);
        }

        public DalbeBexTableMappings TableMappings { get; private set; }

        public Database Database1 { get; private set; }

        public Database Database2 { get; private set; }

        private DatabaseMapper m_DB1Mapper;
        private DatabaseMapper m_DB2Mapper;

        /// <summary>
        /// The copies of Database1 and Database2 with their schemas renamed as these mappings say;
        /// each is made once, by its first MapDatabase.
        /// </summary>
        public DatabaseMapper DB1Mapper => m_DB1Mapper ?? (m_DB1Mapper = new DatabaseMapper(true));

        public DatabaseMapper DB2Mapper => m_DB2Mapper ?? (m_DB2Mapper = new DatabaseMapper(false));

        /// <summary>
        /// True while every owner is paired only with the owner of the same name, so that no
        /// object has to be looked for under another owner.
        /// </summary>
        public bool IsTrivialMapping
        {
            get
            {
                return this.All(m => m.Obj1 == null || m.Obj2 == null || !m.Include ||
                                     Utils.GetStringComparer(Context.CaseSensitive).Equals(m.Obj1.Name, m.Obj2.Name));
            }
        }

        public override Mapping<IOwner> Join(IOwner obj1, IOwner obj2)
        {
            var mapping = new Mapping<IOwner>(obj1, obj2);
            Add(mapping);
            return mapping;
        }

        /// <summary>
        /// Pairs the schemas of the two databases, then their tables and views.
        /// </summary>
        public void CreateMappings(Database database1, Database database2)
        {
            Database1 = database1;
            Database2 = database2;
            CreateMappings(database1.Schemas?.Cast<IOwner>(), database2.Schemas?.Cast<IOwner>(), null, false);
            CreateTableMappings();
        }

        /// <summary>
        /// Pairs the tables owned by each pair of mapped owners, and the views.
        /// </summary>
        internal void CreateTableMappings()
        {
            TableMappings = new DalbeBexTableMappings(Context.CaseSensitive, m_AutoMapColumns);
            var owners1 = Database1.Tables.Select(t => t.Owner).Distinct(Utils.GetStringComparer(Context.CaseSensitive)).ToList();
            foreach (var owner in owners1)
            {
                var mapping = FromOne(Utils.EncloseInSquareBrackets(owner));
                var owner2 = mapping != null && mapping.Include && mapping.Obj2 != null ? mapping.Obj2.Name : owner;
                TableMappings.CreateMappingsInternal(Database1.Tables, Database2.Tables, new[] { owner, owner2 }, false);
            }
            var owners2 = Database2.Tables.Select(t => t.Owner).Distinct(Utils.GetStringComparer(Context.CaseSensitive));
            foreach (var owner in owners2.Where(o => TableMappings.All(m => m.Obj2 == null || !Utils.GetStringComparer(Context.CaseSensitive).Equals(m.Obj2.Owner, o))).ToList())
            {
                TableMappings.CreateMappingsInternal(null, Database2.Tables, new[] { owner, owner }, false);
            }
            TableMappings.CreateMappings(Database1.Views, Database2.Views);
            TableMappings.IsTrivialMapping = IsTrivialMapping;
        }

        public void Dispose()
        {
            Clear();
            TableMappings?.Clear();
        }
    }
}
