using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;
using System.Xml;
namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An XML schema collection: the schemas, kept in canonical form in the database's XML schema
    /// store under the collection's ID.
    /// </summary>
    public sealed class XmlSchemaCollection : SchemaObjectWithAuthorization, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal XmlSchemaCollection(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            InitDependents(caseSensitive);
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal XmlSchemaCollection(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            Authorization = reader.ReadString();
            InitDependents(CaseSensitive);
            Permissions = new Permissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(Authorization);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.XmlSchemaCollection; }
        }

        protected override string AuthType
        {
            get { return "XML SCHEMA COLLECTION"; }
        }

        private void InitDependents(bool caseSensitive)
        {
            MessageTypes = new MessageTypes(caseSensitive);
            DependentFields = new List<IField>();
            DependentStoredProcedures = new StoredProcedures(caseSensitive);
            DependentFunctions = new Functions(caseSensitive);
        }

        /// <summary>
        /// The schemas as stored, or null when the store does not hold them.
        /// </summary>
        public string Content
        {
            get
            {
                if (Database == null || Database.XMLSchemaData == null || !Database.XMLSchemaData.ContainsID(ID))
                    return null;
                return Database.XMLSchemaData.GetBlob(ID);
            }
        }

        /// <summary>
        /// Message types that validate against the collection.
        /// </summary>
        public MessageTypes MessageTypes { get; private set; }

        /// <summary>
        /// Columns, procedures and functions typed with the collection.
        /// </summary>
        public List<IField> DependentFields { get; private set; }
        public StoredProcedures DependentStoredProcedures { get; private set; }
        public Functions DependentFunctions { get; private set; }

        /// <summary>
        /// Links the collection to the objects typed with it; runs once all objects are read.
        /// </summary>
        internal void PatchUpAfterDeserialization2(Database database)
        {
            foreach (MessageType messageType in database.MessageTypes)
            {
                if (ReferenceEquals(messageType.XmlCollection, this))
                    MessageTypes.AddIfNotExists(messageType);
            }
            foreach (StoredProcedure procedure in database.StoredProcedures)
            {
                if (procedure.Parameters.Any(p => ReferenceEquals(p.XmlSchemaCollection, this)))
                    DependentStoredProcedures.AddIfNotExists(procedure);
            }
            foreach (Function function in database.Functions)
            {
                if (function.Parameters.Any(p => ReferenceEquals(p.XmlSchemaCollection, this)) ||
                    (function.ReturnParameter != null && ReferenceEquals(function.ReturnParameter.XmlSchemaCollection, this)))
                    DependentFunctions.AddIfNotExists(function);
            }
        }

        /// <summary>
        /// The schemas with insignificant whitespace dropped and attributes and elements written
        /// the same way, so two scripts of one schema set compare equal. Text that is not XML is
        /// returned as it is.
        /// </summary>
        internal static string GetCanonicalXmlString(string xml)
        {
            if (xml == null)
                return null;
            try
            {
                var readerSettings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment, IgnoreWhitespace = true, IgnoreComments = true, DtdProcessing = DtdProcessing.Prohibit };
                var writerSettings = new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true, Indent = false };
                var sb = new System.Text.StringBuilder();
                using (var reader = XmlReader.Create(new System.IO.StringReader(xml), readerSettings))
                using (var writer = XmlWriter.Create(sb, writerSettings))
                {
                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.XmlDeclaration || reader.NodeType == XmlNodeType.None)
                            reader.Read();
                        else
                            writer.WriteNode(reader, true);
                    }
                }
                return sb.ToString();
            }
            catch (XmlException)
            {
                return xml;
            }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as XmlSchemaCollection;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((XmlSchemaCollection)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(XmlSchemaCollection other, ComparisonContext context)
        {
            var options = context.Options;
            if (!Utils.IdenticalStrings(Content, other.Content, options))
                yield return Difference("Schemas", x => x.Content, other);
            if (!options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization) && !AuthorizationEquals(other, options))
                yield return Difference(x => x.Authorization, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }

            if (!options.AreAllEnabled(Options.IgnorePermissions))
            {
                foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<XmlSchemaCollection, T>> expr, XmlSchemaCollection other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<XmlSchemaCollection, T>> expr, XmlSchemaCollection other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, XmlSchemaCollection other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "XML schema collection", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            return "CREATE XML SCHEMA COLLECTION " + FullyQualifiedName + "\r\nAS N'" + (Content ?? string.Empty).Replace("'", "''") + "'";
        }

        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, GetCreateSql(options), options), BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
            GetAlterAuthSql(sqlBuilder, options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("XML schema collection", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }

    /// <summary>
    /// Collection of <see cref="XmlSchemaCollection"/> objects
    /// </summary>
    public sealed class XmlSchemaCollections : SerializableDatabaseObjectCollection<XmlSchemaCollection>, IPatchUpAfterDeserialization
    {
        internal XmlSchemaCollections(NullableBinaryReader reader) : base(reader) { }

        internal XmlSchemaCollections(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(XmlSchemaCollection value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override XmlSchemaCollection DeserializeItem(NullableBinaryReader reader)
        {
            return new XmlSchemaCollection(reader);
        }

        /// <summary>
        /// Each item is patched before the collection rebuilds its keys.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var value in this)
                value.PatchUpAfterDeserialization(database);
            PatchUpAfterDeserialization();
        }
    }
}
