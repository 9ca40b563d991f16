using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A named value attached to the database or to an object of it, addressed as SQL Server does:
    /// up to three (type, name) levels, such as SCHEMA dbo / TABLE Orders / COLUMN Id.
    /// </summary>
    public sealed class ExtendedProperty : ScriptableDatabaseObject
    {
        internal const float SerializationVersion = 9.1f;

        internal ExtendedProperty(string name, ExtendedPropertyValue value,
                                  string level0Type, string level0Name,
                                  string level1Type, string level1Name,
                                  string level2Type, string level2Name)
        {
            Name = name;
            Value = value;
            Level0Type = Normalize(level0Type);
            Level0Name = level0Name;
            Level1Type = Normalize(level1Type);
            Level1Name = level1Name;
            Level2Type = Normalize(level2Type);
            Level2Name = level2Name;
            Owner = level0Name;
        }

        internal ExtendedProperty(NullableBinaryReader reader, float version)
            : this(reader.ReadString(), null, reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString(), reader.ReadString())
        {
            Value = new ExtendedPropertyValue(reader, version);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(Level0Type);
            writer.Write(Level0Name);
            writer.Write(Level1Type);
            writer.Write(Level1Name);
            writer.Write(Level2Type);
            writer.Write(Level2Name);
            Value.Serialize(writer);
        }

        private static string Normalize(string levelType)
        {
            return string.IsNullOrEmpty(levelType) ? null : Utils.Intern(levelType.ToUpperInvariant());
        }

        public override ObjectType ObjectType => ObjectType.ExtendedProperty;

        public ExtendedPropertyValue Value { get; internal set; }

        public string Level0Type { get; }
        public string Level0Name { get; }
        public string Level1Type { get; }
        public string Level1Name { get; }
        public string Level2Type { get; }
        public string Level2Name { get; }

        /// <summary>
        /// How many levels address the property: 0 for the database itself, up to 3 for a column
        /// or index of a table.
        /// </summary>
        public int Level => Level2Type != null ? 3 : Level1Type != null ? 2 : Level0Type != null ? 1 : 0;

        /// <summary>
        /// The address and the name, so that properties of different objects never share a key.
        /// </summary>
        public override string FullyQualifiedName
        {
            get
            {
                var key = new StringBuilder();
                AppendLevel(key, Level0Type, Level0Name);
                AppendLevel(key, Level1Type, Level1Name);
                AppendLevel(key, Level2Type, Level2Name);
                key.Append(Utils.EncloseInSquareBrackets(Name));
                return key.ToString();
            }
        }

        private static void AppendLevel(StringBuilder key, string type, string name)
        {
            if (type == null)
                return;
            key.Append(type);
            key.Append(' ');
            key.Append(Utils.EncloseInSquareBrackets(name));
            key.Append('.');
        }

        public static bool Equals(ExtendedProperty property, ExtendedProperty target, Options options)
        {
            return !property.CompareWith(target, options).Any();
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var property = target as ExtendedProperty;
            return property != null && !CompareWith(property, context.Options).Any();
        }

        internal IEnumerable<EqualityDifference> CompareWith(ExtendedProperty target, Options options)
        {
            if (!Utils.IdenticalStrings(Name, target.Name, options))
                return new[] { new EqualityDifference("Name", Name, target.Name).AddContext("Extended property", Name, target.Name) };
            return ExtendedPropertyValue.CompareWith(Value, target.Value, options)
                .Select(d => d.AddContext("Extended property", Name, target.Name)).ToList();
        }

        /// <summary>
        /// The EXEC sp_addextendedproperty (or sp_updateextendedproperty, sp_dropextendedproperty)
        /// call for this property.
        /// </summary>
        internal string GetSql(string procedure, bool includeValue)
        {
            var sql = new StringBuilder();
            if (includeValue && Value.RequiresVariable)
            {
                sql.AppendFormat("DECLARE @xp {0}\r\nSELECT @xp={1}\r\n", Value.GetSQLTypeString(), Value.GetSQLValue());
            }
            sql.Append("EXEC ");
            sql.Append(procedure);
            sql.Append(" N'");
            sql.Append(Name.Replace("'", "''"));
            sql.Append('\'');
            if (includeValue)
            {
                sql.Append(", ");
                sql.Append(Value.RequiresVariable ? "@xp" : Value.Value == null ? "NULL" : "N" + Value.GetSQLValue().TrimStart('N'));
            }
            AppendLevelArguments(sql, Level0Type, Level0Name);
            AppendLevelArguments(sql, Level1Type, Level1Name);
            AppendLevelArguments(sql, Level2Type, Level2Name);
            return sql.ToString();
        }

        /// <summary>
        /// The six level arguments (type and name of levels 0 to 2) of sp_addextendedproperty and
        /// fn_listextendedproperty, NULL for a level the property is not attached at.
        /// </summary>
        internal string PropertyDescription()
        {
            return string.Join(", ", new[] { Level0Type, Level0Name, Level1Type, Level1Name, Level2Type, Level2Name }
                .Select((part, i) => part == null ? "NULL" : (i % 2 == 0 ? "'" : "N'") + part.Replace("'", "''") + "'"));
        }

        /// <summary>
        /// The kinds of object a property's level 0 or (under a schema or user) level 1 names.
        /// </summary>
        private static readonly Dictionary<string, ObjectType> s_LevelObjectTypes = new Dictionary<string, ObjectType>(StringComparer.OrdinalIgnoreCase)
        {
            { "TABLE", ObjectType.Table }, { "VIEW", ObjectType.View }, { "PROCEDURE", ObjectType.StoredProcedure },
            { "FUNCTION", ObjectType.Function }, { "AGGREGATE", ObjectType.Function }, { "SYNONYM", ObjectType.Synonym },
            { "TYPE", ObjectType.UserDefinedType }, { "TABLE_TYPE", ObjectType.UserDefinedType }, { "QUEUE", ObjectType.Queue },
            { "XML SCHEMA COLLECTION", ObjectType.XmlSchemaCollection }, { "SEQUENCE", ObjectType.Sequence },
            { "RULE", ObjectType.Rule }, { "DEFAULT", ObjectType.Default }, { "SCHEMA", ObjectType.Schema }, { "USER", ObjectType.User },
            { "ASSEMBLY", ObjectType.ClrAssembly }, { "CONTRACT", ObjectType.Contract }, { "MESSAGE TYPE", ObjectType.MessageType },
            { "SERVICE", ObjectType.Service }, { "ROUTE", ObjectType.Route }, { "EVENT NOTIFICATION", ObjectType.EventNotification },
            { "PARTITION FUNCTION", ObjectType.PartitionFunction }, { "PARTITION SCHEME", ObjectType.PartitionScheme },
            { "REMOTE SERVICE BINDING", ObjectType.ServiceBinding }, { "TRIGGER", ObjectType.DdlTrigger }
        };

        /// <summary>
        /// The object of the property's database the property is on: the level 1 object of a
        /// schema (or user) when there is one, else the level 0 object; a column, index or
        /// trigger property belongs to its table or view. Null for a property of the database
        /// itself. Throws ObjectNotInDatabaseException when the object is not in the database.
        /// </summary>
        internal IDatabaseObject GetObjectFromTypeAndName()
        {
            if (Level0Type == null)
                return null;
            bool inSchema = Level1Type != null && (Level0Type.Equals("SCHEMA", StringComparison.OrdinalIgnoreCase) || Level0Type.Equals("USER", StringComparison.OrdinalIgnoreCase));
            ObjectType objectType;
            var collection = s_LevelObjectTypes.TryGetValue(inSchema ? Level1Type : Level0Type, out objectType) ? Database?.GetObjectCollectionOrDefault(objectType) : null;
            var comparer = Utils.GetStringComparer(Database?.CaseSensitive ?? false);
            var found = collection?.AsReadOnly().FirstOrDefault(o => comparer.Equals(o.Name, inSchema ? Level1Name : Level0Name)
                                                                    && (!inSchema || comparer.Equals(o.Owner, Level0Name)));
            if (found == null)
                throw new ObjectNotInDatabaseException();
            return found;
        }

        private static void AppendLevelArguments(StringBuilder sql, string type, string name)
        {
            if (type == null)
                return;
            sql.AppendFormat(", '{0}', N'{1}'", type, (name ?? string.Empty).Replace("'", "''"));
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            regions.Add(new Region("Extended property", GetSql("sp_addextendedproperty", true) + "\r\nGO\r\n"));
            return regions;
        }
    }

    /// <summary>
    /// The extended properties of the database or of one object.
    /// </summary>
    public sealed class ExtendedProperties : SerializableDatabaseObjectCollection<ExtendedProperty>, IPatchUpAfterDeserialization
    {
        public ExtendedProperties(bool caseSensitive) : base(caseSensitive)
        {
        }

        internal ExtendedProperties(NullableBinaryReader reader) : base(reader)
        {
        }

        protected internal override void SerializeItem(ExtendedProperty value, NullableBinaryWriter writer)
        {
            writer.Write(ExtendedProperty.SerializationVersion);
            value.Serialize(writer);
        }

        protected internal override ExtendedProperty DeserializeItem(NullableBinaryReader reader)
        {
            return new ExtendedProperty(reader, reader.ReadSingle());
        }

        /// <summary>
        /// The property with the same address and name as the given one (from another database).
        /// </summary>
        public ExtendedProperty this[ExtendedProperty property] => this[property.FullyQualifiedName];

        /// <summary>
        /// Orders the properties by their key, so that two sets of the same properties script
        /// alike.
        /// </summary>
        internal void Sort()
        {
            InnerList.Sort((x, y) => Utils.GetStringComparer(CaseSensitive).Compare(GetKey(x), GetKey(y)));
        }

        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var property in this)
                property.Database = database;
            PatchUpAfterDeserialization();
        }

        /// <summary>
        /// The differences between two objects' properties: each property missing on one side and
        /// each whose value differs.
        /// </summary>
        internal static IEnumerable<EqualityDifference> CompareWith(ExtendedProperties properties, ExtendedProperties target, ComparisonContext context)
        {
            var options = context.Options;
            if (options.AreAllEnabled(Options.IgnoreExtendedProperties))
                yield break;
            var source = properties ?? Enumerable.Empty<ExtendedProperty>();
            foreach (var property in source)
            {
                var other = target?[property];
                if (other == null)
                    yield return new EqualityDifference("Extended property", property.Name, null);
                else
                    foreach (var difference in property.CompareWith(other, options))
                        yield return difference;
            }
            if (target == null)
                yield break;
            foreach (var other in target)
            {
                if (properties == null || properties[other] == null)
                    yield return new EqualityDifference("Extended property", null, other.Name);
            }
        }

        /// <summary>
        /// The regions scripting these properties (none when there are none).
        /// </summary>
        internal IEnumerable<Region> GetRegion(Options options, IFeatureChecker targetFeatures)
        {
            if (Count == 0 || options.AreAllEnabled(Options.IgnoreExtendedProperties))
                return Enumerable.Empty<Region>();
            var sql = new StringBuilder();
            foreach (var property in this)
            {
                sql.Append(property.GetSql("sp_addextendedproperty", true));
                sql.Append("\r\nGO\r\n");
            }
            return new[] { new Region("Extended properties", sql.ToString()) };
        }

        internal void AddRegion(Regions regions, Options options, IFeatureChecker targetFeatures, string regionName = null)
        {
            foreach (var region in GetRegion(options, targetFeatures))
                regions.Add(regionName == null ? region : new Region(regionName, region.SQL));
        }
    }
}
