using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalriLio.DalbeBex.Engine.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.Interfaces;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A user-defined function (scalar, inline, multi-statement table or CLR aggregate): T-SQL
    /// text kept in the database's comment store under TextID, or a CLR function bound to an
    /// assembly method.
    /// </summary>
    public sealed class Function : SchemaObjectWithAuthorization, ISysobjectIdentifiable, IDependsOnClrAssembly, ITextObject, IHasLastModifiedDate, IPatchUpAfterDeserialization, ISqlComparable, IExecuteAs
    {
        internal Function(string owner, string name, int sysobjectId, bool caseSensitive)
        {
            Owner = owner;
            Name = name;
            SysobjectID = sysobjectId;
            ID = sysobjectId;
            CaseSensitive = caseSensitive;
            ExecuteAsType = global::ZalriLio.DalbeBex.Engine.ExecuteAs.Caller;
            FunctionType = FunctionType.Unknown;
            Parameters = new Parameters();
            DependentUDTs = new UserDefinedTypes(caseSensitive);
            SchemaBoundFunctions = new List<Function>();
            SchemaBoundViews = new List<View>();
            ParentTables = new List<Table>();
            Permissions = new DatabaseObjectCollections.FunctionPermissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Function(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            SysobjectID = reader.ReadInt32();
            TextID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            QuotedIdentifierOn = reader.ReadBoolean();
            AnsiNullsOn = reader.ReadBoolean();
            Encrypted = reader.ReadBoolean();
            NativelyCompiled = reader.ReadBoolean();
            CLRObject = reader.ReadBoolean();
            AssemblyFromDeserialization = reader.ReadString();
            AssemblyClass = reader.ReadString();
            AssemblyMethod = reader.ReadString();
            ExecuteAsType = (ExecuteAs)reader.ReadInt32();
            ExecuteAsFromScripts = reader.ReadString();
            LastModified = DateTime.FromBinary(reader.ReadInt64());
            Authorization = reader.ReadString();
            FunctionType = (FunctionType)reader.ReadInt32();
            SchemaBound = reader.ReadBoolean();
            Recursive = reader.ReadBoolean();
            Parameters = new Parameters(reader);
            ReturnParameter = reader.ReadBoolean() ? new Parameter(reader) : null;
            ReturnFields = reader.ReadBoolean() ? FieldsFromSnapshot.Deserialize(reader) : null;
            DependentUDTs = new UserDefinedTypes(CaseSensitive);
            SchemaBoundFunctions = new List<Function>();
            SchemaBoundViews = new List<View>();
            ParentTables = new List<Table>();
            Permissions = new Permissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(SysobjectID);
            writer.Write(TextID);
            writer.Write(CaseSensitive);
            writer.Write(QuotedIdentifierOn);
            writer.Write(AnsiNullsOn);
            writer.Write(Encrypted);
            writer.Write(NativelyCompiled);
            writer.Write(CLRObject);
            writer.Write(Assembly != null ? Assembly.FullyQualifiedName : AssemblyFromDeserialization);
            writer.Write(AssemblyClass);
            writer.Write(AssemblyMethod);
            writer.Write((int)ExecuteAsType);
            // The user is kept by name and found again after the whole model is read.
            writer.Write(ExecuteAs != null ? ExecuteAs.FullyQualifiedName : ExecuteAsFromScripts);
            writer.Write(LastModified.ToBinary());
            writer.Write(Authorization);
            writer.Write((int)FunctionType);
            writer.Write(SchemaBound);
            writer.Write(Recursive);
            Parameters.Serialize(writer);
            writer.Write(ReturnParameter != null);
            if (ReturnParameter != null)
                ReturnParameter.Serialize(writer);
            writer.Write(ReturnFields != null);
            if (ReturnFields != null)
                FieldsToSnapshot.Serialize(ReturnFields, writer);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        /// <summary>
        /// Sets the database and resolves the assembly and execute-as user named in the snapshot.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            Parameters.PatchUpAfterDeserialization(database);
            if (ReturnParameter != null)
                ReturnParameter.PatchUpAfterDeserialization(database);
            ResolveAssembly(database);
            if (ExecuteAsType == global::ZalriLio.DalbeBex.Engine.ExecuteAs.User && ExecuteAsFromScripts != null && database.Users != null)
            {
                ExecuteAs = database.Users[ExecuteAsFromScripts];
                ExecuteAsFromScripts = null;
            }
        }

        /// <summary>
        /// The second pass, once the user-defined types are linked: the types the parameters use
        /// are not in the snapshot and are found again by name.
        /// </summary>
        internal void PatchUpAfterDeserialization2(Database database)
        {
            if (database.UserDefinedTypes == null)
                return;
            var comparison = database.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (UserDefinedType udt in database.UserDefinedTypes)
            {
                if (Parameters.Any(p => string.Equals(p.FullyQualifiedTypeName, udt.FullyQualifiedName, comparison)) ||
                    (ReturnParameter != null && string.Equals(ReturnParameter.FullyQualifiedTypeName, udt.FullyQualifiedName, comparison)))
                    DependentUDTs.AddIfNotExists(udt);
            }
        }

        internal void ResolveAssembly(Database database)
        {
            if (CLRObject && AssemblyFromDeserialization != null && database.Assemblies != null)
            {
                Assembly = database.Assemblies[AssemblyFromDeserialization];
                if (Assembly != null)
                    AssemblyFromDeserialization = null;
            }
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Function; }
        }

        protected override string AuthType
        {
            get { return "OBJECT"; }
        }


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
        internal string AssemblyFromDeserialization { get; set; }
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

        public FunctionType FunctionType { get; internal set; }

        public bool SchemaBound { get; internal set; }

        /// <summary>
        /// The function calls itself, so it must be created before its text can refer to it.
        /// </summary>
        public bool Recursive { get; internal set; }

        public Parameters Parameters { get; private set; }

        /// <summary>
        /// The return value of a scalar or aggregate function; null for table functions.
        /// </summary>
        public Parameter ReturnParameter { get; internal set; }

        /// <summary>
        /// The columns a table function returns; null for scalar functions.
        /// </summary>
        public Fields ReturnFields { get; internal set; }

        /// <summary>
        /// Functions and views bound to this one WITH SCHEMABINDING.
        /// </summary>
        public List<Function> SchemaBoundFunctions { get; private set; }
        public List<View> SchemaBoundViews { get; private set; }

        /// <summary>
        /// Tables whose computed columns or constraints use the function.
        /// </summary>
        public List<Table> ParentTables { get; private set; }

        /// <summary>
        /// User-defined types the function's parameters use.
        /// </summary>
        public UserDefinedTypes DependentUDTs { get; private set; }

        public DateTime LastModified { get; internal set; }

        /// <summary>
        /// True when the table a table function returns has changed its columns (their number,
        /// order, names, types or nullability): such a function is dropped and created again
        /// rather than altered.
        /// </summary>
        internal static bool CheckIfFunctionTableColumnsNeedRebuild(Function source, Function target)
        {
            var sourceFields = source.ReturnFields?.ToList() ?? new List<IField>();
            var targetFields = target.ReturnFields?.ToList() ?? new List<IField>();
            if (sourceFields.Count != targetFields.Count)
                return true;
            return sourceFields.Zip(targetFields, (s, t) =>
                !string.Equals(s.Name, t.Name, StringComparison.OrdinalIgnoreCase)
                || !string.Equals(s.TypeName, t.TypeName, StringComparison.OrdinalIgnoreCase)
                || s.Precision != t.Precision || s.Scale != t.Scale || s.AllowNulls != t.AllowNulls).Any(changed => changed);
        }

        /// <summary>
        /// The definition, or null for CLR functions and texts the store does not hold.
        /// </summary>
        public string Text
        {
            get { return CLRObject ? null : ModuleText.Get(Database, TextID); }
        }

        /// <summary>
        /// An encrypted function whose text could not be read cannot be recreated.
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
            var other = target as Function;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Function)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Function other, ComparisonContext context)
        {
            var options = context.Options;

            if (FunctionType != other.FunctionType)
                yield return Difference("Function type", x => x.FunctionType, other);
            if (CLRObject != other.CLRObject)
                yield return Difference("CLR function", x => x.CLRObject, other);
            if (CLRObject)
            {
                if (!Utils.IdenticalStrings(AssemblyName, other.AssemblyName, options))
                    yield return Difference("Assembly", x => x.AssemblyName, other);
                if (!Utils.IdenticalStrings(AssemblyClass, other.AssemblyClass, options))
                    yield return Difference("Assembly class", x => x.AssemblyClass, other);
                if (!Utils.IdenticalStrings(AssemblyMethod, other.AssemblyMethod, options))
                    yield return Difference("Assembly method", x => x.AssemblyMethod, other);
                if (!Parameters.Equals(other.Parameters, options))
                    yield return Difference(x => x.Parameters, other);
                if (ReturnParameter != null && !ReturnParameter.Equals(other.ReturnParameter, options))
                    yield return Difference("Return type", x => x.ReturnParameter, other);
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

            if (!options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization) && !AuthorizationEquals(other, options))
                yield return Difference(x => x.Authorization, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }

            if (!options.AreAllEnabled(Options.IgnorePermissions))
            {
                foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                    yield return AddContext(diff, other);
            }
        }

        private string AssemblyName
        {
            get { return Assembly != null ? Assembly.FullyQualifiedName : AssemblyFromDeserialization; }
        }

        private string ExecuteAsName
        {
            get { return ExecuteAs != null ? ExecuteAs.Name : ExecuteAsFromScripts; }
        }

        private EqualityDifference Difference<T>(Expression<Func<Function, T>> expr, Function other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Function, T>> expr, Function other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Function other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Function", this, other);
        }

        /// <summary>
        /// The CREATE FUNCTION text as deployed.
        /// </summary>
        internal string GetSql(Options options)
        {
            return GetSql(options, false, false);
        }

        internal string GetSql(Options options, bool targetIsEncrypted, bool alter, IFeatureChecker targetFeatures)
        {
            return GetSql(options, targetIsEncrypted, alter);
        }

        /// <summary>
        /// The text as deployed: a CLR function is written from its parameters and external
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
            sb.Append(FunctionType == FunctionType.Aggregate ? " AGGREGATE " : " FUNCTION ");
            sb.Append(FullyQualifiedName);
            var parameters = Parameters.Select(p =>
                p.Name + " " + p.FullyQualifiedTypeName + StoredProcedure.SizeSuffix(p)).ToArray();
            sb.Append(" (");
            sb.Append(string.Join(", ", parameters));
            sb.Append(")");
            if (ReturnParameter != null)
                sb.Append("\r\nRETURNS " + ReturnParameter.FullyQualifiedTypeName + StoredProcedure.SizeSuffix(ReturnParameter));
            else if (ReturnFields != null)
                sb.Append("\r\nRETURNS TABLE");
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
            sb.Append(FunctionType == FunctionType.Aggregate ? "\r\nEXTERNAL NAME " : "\r\nAS EXTERNAL NAME ");
            sb.Append(AssemblyName);
            sb.Append('.');
            sb.Append(Utils.EncloseInSquareBrackets(AssemblyClass));
            if (FunctionType != FunctionType.Aggregate)
            {
                sb.Append('.');
                sb.Append(Utils.EncloseInSquareBrackets(AssemblyMethod));
            }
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
            GetAlterAuthSql(writer, options);
            if (writer.Length != 0)
                regions.Add(new Region("Function", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
