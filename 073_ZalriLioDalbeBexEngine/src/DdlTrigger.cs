using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalriLio.DalbeBex.Engine.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;

using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A DDL trigger on the database: T-SQL text kept in the database's comment store under
    /// TextID, or a CLR trigger bound to an assembly method. It fires on its event types.
    /// </summary>
    public sealed class DdlTrigger : ScriptableDatabaseObject, IDependsOnClrAssembly, ITextObject, IPatchUpAfterDeserialization, ISqlComparable, IExecuteAs
    {
        internal DdlTrigger(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            ExecuteAsType = global::ZalriLio.DalbeBex.Engine.ExecuteAs.Caller;
            EventTypes = new List<EventType>();
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal DdlTrigger(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            TextID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            QuotedIdentifierOn = reader.ReadBoolean();
            AnsiNullsOn = reader.ReadBoolean();
            Encrypted = reader.ReadBoolean();
            NativelyCompiled = reader.ReadBoolean();
            CLRObject = reader.ReadBoolean();
            AssemblyNameFromDeserialization = reader.ReadString();
            AssemblyClass = reader.ReadString();
            AssemblyMethod = reader.ReadString();
            ExecuteAsType = (ExecuteAs)reader.ReadInt32();
            ExecuteAsFromScripts = reader.ReadString();
            IsDisabled = reader.ReadBoolean();
            InsteadOf = reader.ReadBoolean();
            EventTypes = global::ZalriLio.DalbeBex.Engine.EventTypes.Deserialize(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(TextID);
            writer.Write(CaseSensitive);
            writer.Write(QuotedIdentifierOn);
            writer.Write(AnsiNullsOn);
            writer.Write(Encrypted);
            writer.Write(NativelyCompiled);
            writer.Write(CLRObject);
            writer.Write(Assembly != null ? Assembly.FullyQualifiedName : AssemblyNameFromDeserialization);
            writer.Write(AssemblyClass);
            writer.Write(AssemblyMethod);
            writer.Write((int)ExecuteAsType);
            // The user is kept by name and found again after the whole model is read.
            writer.Write(ExecuteAs != null ? ExecuteAs.FullyQualifiedName : ExecuteAsFromScripts);
            writer.Write(IsDisabled);
            writer.Write(InsteadOf);
            global::ZalriLio.DalbeBex.Engine.EventTypes.Serialize(EventTypes, writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        /// <summary>
        /// Sets the database and resolves the assembly and execute-as user named in the snapshot.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            ResolveAssembly(database);
            if (ExecuteAsType == global::ZalriLio.DalbeBex.Engine.ExecuteAs.User && ExecuteAsFromScripts != null && database.Users != null)
            {
                ExecuteAs = database.Users[ExecuteAsFromScripts];
                ExecuteAsFromScripts = null;
            }
        }

        internal void ResolveAssembly(Database database)
        {
            if (CLRObject && AssemblyNameFromDeserialization != null && database.Assemblies != null)
            {
                Assembly = database.Assemblies[AssemblyNameFromDeserialization];
                if (Assembly != null)
                    AssemblyNameFromDeserialization = null;
            }
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.DdlTrigger; }
        }

        public global::ZalriLio.DalbeBex.Engine.ExtendedProperties ExtendedProperties { get; private set; }

        /// <summary>
        /// The events, groups expanded.
        /// </summary>
        public List<EventType> EventTypes { get; private set; }

        public bool IsDisabled { get; internal set; }

        /// <summary>
        /// Where the DISABLE TRIGGER statement of a disabled trigger was read in scripts.
        /// </summary>
        public ScriptSource EnableDisableStatementSource { get; internal set; }

        /// <summary>
        /// DDL triggers are always AFTER triggers; kept for the trigger model's shape.
        /// </summary>
        public bool InsteadOf { get; internal set; }

        /// <summary>
        /// Key of the definition text in the database's comment store.
        /// </summary>
        internal int TextID { get; set; }

        public bool QuotedIdentifierOn { get; internal set; }
        public bool AnsiNullsOn { get; internal set; }
        public bool Encrypted { get; internal set; }
        public bool NativelyCompiled { get; internal set; }
        public bool CLRObject { get; internal set; }
        public ClrAssembly Assembly { get; internal set; }
        internal string AssemblyNameFromDeserialization { get; set; }
        public string AssemblyClass { get; internal set; }
        public string AssemblyMethod { get; internal set; }

        public ExecuteAs ExecuteAsType { get; internal set; }

        /// <summary>
        /// The user named by EXECUTE AS USER, once resolved.
        /// </summary>
        public User ExecuteAs { get; internal set; }

        /// <summary>
        /// The EXECUTE AS name read from scripts, until Users resolves it.
        /// </summary>
        internal string ExecuteAsFromScripts { get; set; }

        /// <summary>
        /// The definition, or null for CLR triggers and texts the store does not hold.
        /// </summary>
        public string Text
        {
            get { return CLRObject ? null : ModuleText.Get(Database, TextID); }
        }

        /// <summary>
        /// An encrypted trigger whose text could not be read cannot be recreated.
        /// </summary>
        public bool HasNonRecoverableContent
        {
            get
            {
                if (CLRObject || !Encrypted)
                    return false;
                var text = Text;
                return text == null || text == ModuleText.EncryptedPlaceholder;
            }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as DdlTrigger;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((DdlTrigger)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(DdlTrigger other, ComparisonContext context)
        {
            var options = context.Options;

            if (CLRObject != other.CLRObject)
                yield return Difference("CLR trigger", x => x.CLRObject, other);
            if (CLRObject)
            {
                if (!Utils.IdenticalStrings(AssemblyName, other.AssemblyName, options))
                    yield return Difference("Assembly", x => x.AssemblyName, other);
                if (!Utils.IdenticalStrings(AssemblyClass, other.AssemblyClass, options))
                    yield return Difference("Assembly class", x => x.AssemblyClass, other);
                if (!Utils.IdenticalStrings(AssemblyMethod, other.AssemblyMethod, options))
                    yield return Difference("Assembly method", x => x.AssemblyMethod, other);
            }
            else
            {
                // Encrypted texts can't be read, so only the encryption itself is compared.
                if (!(Encrypted && other.Encrypted) && !ModuleText.Identical(Text, other.Text, options))
                    yield return Difference(x => x.Text, other);
                if (Encrypted != other.Encrypted && !options.AreAllEnabled(Options.IgnoreWithEncryption))
                    yield return Difference(x => x.Encrypted, other);
                if (!options.AreAllEnabled(Options.IgnoreQuotedIdentifiersAndAnsiNullSettings))
                {
                    if (QuotedIdentifierOn != other.QuotedIdentifierOn)
                        yield return Difference("Quoted identifier", x => x.QuotedIdentifierOn, other);
                    if (AnsiNullsOn != other.AnsiNullsOn)
                        yield return Difference("Ansi nulls", x => x.AnsiNullsOn, other);
                }
            }

            if (ExecuteAsType != other.ExecuteAsType)
                yield return Difference("Execute as", x => x.ExecuteAsType, other);
            else if (ExecuteAsType == global::ZalriLio.DalbeBex.Engine.ExecuteAs.User && !Utils.IdenticalStrings(ExecuteAsName, other.ExecuteAsName, options))
                yield return Difference("Execute as user", x => x.ExecuteAsName, other);

            if (IsDisabled != other.IsDisabled)
                yield return Difference("Disabled", x => x.IsDisabled, other);
            if (!global::ZalriLio.DalbeBex.Engine.EventTypes.SameEvents(EventTypes, other.EventTypes))
                yield return Difference("Events", x => x.EventTypesText, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }

        }

        private string AssemblyName
        {
            get { return Assembly != null ? Assembly.FullyQualifiedName : AssemblyNameFromDeserialization; }
        }

        private string EventTypesText
        {
            get { return global::ZalriLio.DalbeBex.Engine.EventTypes.ToSqlList(EventTypes); }
        }

        private string ExecuteAsName
        {
            get { return ExecuteAs != null ? ExecuteAs.Name : ExecuteAsFromScripts; }
        }

        private EqualityDifference Difference<T>(Expression<Func<DdlTrigger, T>> expr, DdlTrigger other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<DdlTrigger, T>> expr, DdlTrigger other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, DdlTrigger other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "DDL trigger", this, other);
        }

        /// <summary>
        /// The CREATE TRIGGER text as deployed.
        /// </summary>
        internal string GetSql(Options options)
        {
            return GetSql(options, false, false);
        }

        internal string GetSql(Options options, bool targetIsEncrypted)
        {
            return GetSql(options, targetIsEncrypted, false);
        }

        /// <summary>
        /// The text as deployed: a CLR procedure is written from its parameters and external
        /// name; a T-SQL one is its stored text, ALTER instead of CREATE when alter is true.
        /// </summary>
        internal string GetSql(Options options, bool targetIsEncrypted, bool alter)
        {
            if (CLRObject)
                return GetClrSql(alter);
            return ModuleText.ForDeployment(Text, options, targetIsEncrypted, alter);
        }

        private string GetClrSql(bool alter)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(alter ? "ALTER" : "CREATE");
            sb.Append(" TRIGGER ");
            sb.Append(FullyQualifiedName);
            sb.Append("\r\nON DATABASE");
            switch (ExecuteAsType)
            {
                case global::ZalriLio.DalbeBex.Engine.ExecuteAs.Owner:
                    sb.Append("\r\nWITH EXECUTE AS OWNER");
                    break;
                case global::ZalriLio.DalbeBex.Engine.ExecuteAs.Dbo:
                    sb.Append("\r\nWITH EXECUTE AS SELF");
                    break;
                case global::ZalriLio.DalbeBex.Engine.ExecuteAs.User:
                    sb.Append("\r\nWITH EXECUTE AS N'" + (ExecuteAsName ?? string.Empty).Replace("'", "''") + "'");
                    break;
            }
            sb.Append("\r\nFOR " + global::ZalriLio.DalbeBex.Engine.EventTypes.ToSqlList(EventTypes));
            sb.Append("\r\nAS EXTERNAL NAME ");
            sb.Append(AssemblyName);
            sb.Append('.');
            sb.Append(Utils.EncloseInSquareBrackets(AssemblyClass));
            sb.Append('.');
            sb.Append(Utils.EncloseInSquareBrackets(AssemblyMethod));
            return sb.ToString();
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            var sql = GetSql(options);
            if (!string.IsNullOrEmpty(sql))
            {
                writer.AddBatch(new ArbitrarySqlStatement(sql, BatchType.DataDefinition, ObjectType));
                writer.AddErrorHandling(options);
            }
            if (!CLRObject && IsDisabled)
            {
                writer.AddBatch(new ArbitrarySqlStatement("DISABLE TRIGGER " + FullyQualifiedName + " ON DATABASE", BatchType.DataDefinition, ObjectType));
                writer.AddErrorHandling(options);
            }
            if (writer.Length != 0)
                regions.Add(new Region("DDL trigger", writer.ToString()));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
