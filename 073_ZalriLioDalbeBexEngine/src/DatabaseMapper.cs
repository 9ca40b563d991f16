using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A copy of one database of an owner mapping in which each mapped schema, and each object in
    /// it, has the name of the schema it is mapped to in the other database, so that a deployment
    /// from it creates and alters the objects in the other database's schemas.
    /// </summary>
    public sealed class DatabaseMapper
    {
        private readonly bool m_MapsDatabase1;

        internal DatabaseMapper(bool mapsDatabase1)
        {
            m_MapsDatabase1 = mapsDatabase1;
        }

        /// <summary>
        /// True once <see cref="MapDatabase"/> has made the copy.
        /// </summary>
        public bool Mapped { get; private set; }

        public Database MappedDatabase { get; private set; }

        /// <summary>
        /// Each schema of the database (by its full name) to the schema in the copy, and through
        /// SchemaObjectMappings each schema object to its copy.
        /// </summary>
        public ObjectMappings Mappings { get; private set; }

        public void MapDatabase(DalbeBexOwnerMappings ownerMappings)
        {
            var database = m_MapsDatabase1 ? ownerMappings.Database1 : ownerMappings.Database2;
            MappedDatabase = database.Clone(true);
            Mappings = new ObjectMappings(database.CaseSensitive) { SchemaObjectMappings = new ObjectMappings(database.CaseSensitive) };
            foreach (var schema in MappedDatabase.Schemas.ToList())
            {
                var original = database.Schemas[schema.FullyQualifiedName];
                var mappedName = MappedOwner(ownerMappings, schema.Name);
                if (mappedName != null)
                    schema.Name = mappedName;
                Mappings.Join(original, schema);
            }
            foreach (var schemaObject in MappedDatabase.GetAllObjects().OfType<SchemaObject>().ToList())
            {
                var original = database.GetDatabaseObject(schemaObject.FullyQualifiedName, schemaObject.ObjectType);
                var mappedOwner = MappedOwner(ownerMappings, schemaObject.Owner);
                if (mappedOwner != null)
                    schemaObject.Owner = mappedOwner;
                Mappings.SchemaObjectMappings.Join(original, schemaObject);
            }
            foreach (var type in Database.AvailableObjectCollectionTypes)
                (MappedDatabase.GetObjectCollectionOrDefault(type) as IKeysRebuildable)?.RebuildKeys();
            Mapped = true;
        }

        /// <summary>
        /// The name of the schema the given one is mapped to in the other database; null when it
        /// is not mapped, or mapped to a schema of the same name.
        /// </summary>
        private string MappedOwner(DalbeBexOwnerMappings ownerMappings, string owner)
        {
            var mapping = m_MapsDatabase1 ? ownerMappings.FromOne(Utils.EncloseInSquareBrackets(owner)) : ownerMappings.FromTwo(Utils.EncloseInSquareBrackets(owner));
            var other = mapping == null || !mapping.Include ? null : m_MapsDatabase1 ? mapping.Obj2 : mapping.Obj1;
            return other == null || Utils.GetStringComparer(ownerMappings.Context.CaseSensitive).Equals(other.Name, owner) ? null : other.Name;
        }

        /// <summary>
        /// Objects of the database paired with their copies, looked up by the original's full name.
        /// </summary>
        public sealed class ObjectMappings : Mappings<Mapping<IDatabaseObject>, IDatabaseObject, MappingContext>
        {
            internal ObjectMappings(bool caseSensitive)
                : base((obj, useFullName, context) => obj.FullyQualifiedName)
            {
                Context = new MappingContext(caseSensitive);
            }

            public ObjectMappings SchemaObjectMappings { get; internal set; }

            public override Mapping<IDatabaseObject> Join(IDatabaseObject obj1, IDatabaseObject obj2)
            {
                var mapping = new Mapping<IDatabaseObject>(obj1, obj2);
                Add(mapping);
                return mapping;
            }
        }
    }
}
