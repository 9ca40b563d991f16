/*
 * Models a SQL Server user-defined type, which may be an alias type, a CLR type or a table type,
 * for schema comparison and script generation. Instances are either built directly or read from a
 * binary snapshot by the reader constructor, which keeps rule, default, dependency and assembly
 * references as names. PatchUpAfterDeserialization must then run against the owning Database to
 * turn those names into objects. CompareWith yields one difference per mismatched aspect, and
 * Equals treats an empty sequence as equality. GetSQL and ScriptObject produce CREATE TYPE text,
 * and ScriptObject adds authorization, permissions, extended properties and
 * sp_bindrule/sp_bindefault bindings as separate regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;
using ZalriLio.Shared.ComparisonInterfaces.TSql;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Serialize and the reader constructor must agree field for field, so any field added to one
    /// needs the matching read or write, gated by the format number, in the other.
    /// </summary>
    public sealed class UserDefinedType : SchemaObjectWithAuthorization, IDependsOnClrAssembly, IDatabaseObject, ITSqlObject, ICanExistenceCheck, IPatchUpAfterDeserialization, ISqlComparable
    {
        /// <summary>
        /// Stored interned by the BaseTypeName setter, and read directly by comparison and by
        /// alias-type script generation.
        /// </summary>
        string m_BaseTypeName;
        /// <summary>
        /// Name-only references filled by the reader constructor and resolved in
        /// PatchUpAfterDeserialization; an empty string means no rule or default was bound.
        /// </summary>
        string m_RuleNameFromSerialization;
        string m_DefaultNameFromSerialization;
        /// <summary>
        /// Dependent object names held until patch-up; the dependent type array stays null for
        /// snapshots below format 13.21, which patch-up tolerates.
        /// </summary>
        string[] m_DependentTableNamesFromSerialization;
        string[] m_DependentProcedureNamesFromSerialization;
        string[] m_DependentFunctionNamesFromSerialization;
        string[] m_DependentUDTNamesFromSerialization;
        /// <summary>
        /// Backs Precision, Scale and SqlType; it is created eagerly so those setters work on
        /// instances built by the first constructor, and CompareWith compares it as a whole.
        /// </summary>
        SqlTypeInfo m_SqlTypeInfo = new SqlTypeInfo();
        Table m_TypeTable;
        /// <summary>
        /// Kept after deserialization because the two patch-up passes for the type table run later,
        /// from PatchUpAfterDeserialization.
        /// </summary>
        TableFromSnapshot m_TypeTableFromSnapshot;
        /// <summary>
        /// Keys into the inherited m_ScriptSources dictionary used by ScriptSourceForDefault and
        /// ScriptSourceForRule.
        /// </summary>
        const string c_DefaultValueScriptSourceKey = "DefaultValueScriptSource";
        const string c_RuleScriptSourceKey = "RuleScriptSource";

        /// <summary>
        /// Builds an empty type whose dependency and extended property collections all use the
        /// given case sensitivity.
        /// </summary>
        internal UserDefinedType(string owner, string name, bool caseSensitive)
        {
            Name = name;
            Owner = owner;
            DependentTables = new Tables(caseSensitive);
            DependentProcedures = new StoredProcedures(caseSensitive);
            DependentFunctions = new Functions(caseSensitive);
            DependentTypes = new UserDefinedTypes(caseSensitive);
            CaseSensitive = caseSensitive;
            ExtendedProperties = new ExtendedProperties(caseSensitive);
            Permissions = new Permissions(this);
            // The ID is the first four bytes of a SHA-512 hash of the fully qualified name with
            // the 1048576 (0x100000) bit then forced on, so the same qualified name always yields
            // the same ID.
            ID = CryptoHash(FullyQualifiedName);
            ID |= 1048576;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-512 and reads the first four hash bytes as an Int32 in
        /// the machine's byte order; only 32 bits are kept, so different names can collide.
        /// </summary>
        static int CryptoHash(string stringToHash)
        {
            var b = Encoding.UTF8.GetBytes(stringToHash);
            using (var sha = new SHA512CryptoServiceProvider())
            {
                byte[] hashBytes = sha.ComputeHash(b);
                int id = BitConverter.ToInt32(hashBytes, 0);
                return id;
            }
        }

        /// <summary>
        /// Writes the snapshot in a fixed order that the reader constructor mirrors; rules,
        /// defaults, dependents and the assembly are stored by fully qualified name, not as
        /// objects.
        /// </summary>
        internal void Serialize(NullableBinaryWriter writer)
        {
            // Format number written first; the reader compares it to decide which later fields are
            // present.
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            ExtendedProperties.Serialize(writer);
            writer.Write(CaseSensitive);
            writer.Write(AllowNulls);
            writer.Write(Length);
            writer.Write(Precision);
            writer.Write(Scale);
            writer.Write(Convert.ToInt32(SqlType));
            writer.Write(m_BaseTypeName);
            // An empty string stands for no binding, matching the Length check in
            // PatchUpAfterDeserialization.
            if (Rule != null)
                writer.Write(Rule.FullyQualifiedName);
            else
                writer.Write(string.Empty);
            if (Default != null)
                writer.Write(Default.FullyQualifiedName);
            else
                writer.Write("");

            // Each dependent collection is written as a count followed by that many names: tables,
            // then functions, then procedures.
            writer.Write(DependentTables.Count);
            foreach (Table table in DependentTables)
            {
                writer.Write(table.FullyQualifiedName);
            }

            writer.Write(DependentFunctions.Count);
            foreach (Function function in DependentFunctions)
            {
                writer.Write(function.FullyQualifiedName);
            }

            writer.Write(DependentProcedures.Count);
            foreach (StoredProcedure proc in DependentProcedures)
            {
                writer.Write(proc.FullyQualifiedName);
            }
            // An empty string means no CLR assembly; patch-up sets CLRObject only for a non-empty
            // name.
            if (Assembly != null)
                writer.Write(Assembly.FullyQualifiedName);
            else
                writer.Write(string.Empty);
            writer.Write(AssemblyClass);
            // The column layout of a table type is written inline by the snapshot table writer.
            if (SqlType == SqlType.Table && m_TypeTable != null)
            {
                TableToSnapshot.Serialize(m_TypeTable, writer);
            }
            Permissions.Serialize(writer);
            writer.Write(Authorization);
            // Script sources follow authorization and dependent types come last, matching the
            // reader's 11.45 and 13.21 sections.
            SerializeScriptInfos(writer);
            writer.Write(DependentTypes.Count);
            foreach (UserDefinedType dependentType in DependentTypes)
            {
                writer.Write(dependentType.FullyQualifiedName);
            }
        }

        void SerializeScriptInfos(NullableBinaryWriter writer)
        {
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        /// <summary>
        /// Reads fields in Serialize's order, skipping those absent from older formats according to
        /// the leading number; object references stay as names until PatchUpAfterDeserialization.
        /// </summary>
        internal UserDefinedType(NullableBinaryReader reader)
        {
            var version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ExtendedProperties = new ExtendedProperties(reader);
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            AllowNulls = reader.ReadBoolean();
            Length = reader.ReadInt32();
            var precision = reader.ReadInt32();
            var scale = reader.ReadInt32();
            var sqlType = (SqlType)reader.ReadInt32();
            // The checks below consult SqlType through m_SqlTypeInfo, so it is built before them.
            m_SqlTypeInfo = new SqlTypeInfo {Precision = precision, Scale = scale, SqlType = sqlType};
            // Snapshots below format 7 map a stored Date to Other and a stored Time to ClrType.
            if (version < 7f)
            {
                if (SqlType == SqlType.Date)
                    SqlType = SqlType.Other;
                else if (SqlType == SqlType.Time)
                    SqlType = SqlType.ClrType;
            }
            // A zero NVarchar length becomes -1. GetSQLForPost2005 prints max for any length of 0
            // or less, so this scripts as nvarchar (max).
            if (Length == 0 && SqlType == SqlType.NVarchar)
            {
                Length = -1;
            }
            BaseTypeName = reader.ReadString();
            m_RuleNameFromSerialization = reader.ReadString();
            m_DefaultNameFromSerialization = reader.ReadString();

            int count = reader.ReadInt32();
            m_DependentTableNamesFromSerialization = new string[count];
            for (int i = 0; i < count; i++)
            {
                m_DependentTableNamesFromSerialization[i] = reader.ReadString();
            }

            count = reader.ReadInt32();
            m_DependentFunctionNamesFromSerialization = new string[count];
            for (int i = 0; i < count; i++)
            {
                m_DependentFunctionNamesFromSerialization[i] = reader.ReadString();
            }

            count = reader.ReadInt32();
            m_DependentProcedureNamesFromSerialization = new string[count];
            for (int i = 0; i < count; i++)
            {
                m_DependentProcedureNamesFromSerialization[i] = reader.ReadString();
            }

            // Assembly name, class and permissions are present from format 4; older snapshots get
            // an empty permission set tied to this type.
            if (version >= 4)
            {
                ClrAssemblyNameFromSerialization = reader.ReadString();
                AssemblyClass = reader.ReadString();
                // The nested table is read only for table types from format 7.1, and it is linked
                // back to this type at once.
                if (version >= 7.1f && SqlType == SqlType.Table)
                {
                    m_TypeTableFromSnapshot = new TableFromSnapshot();
                    m_TypeTable = m_TypeTableFromSnapshot.FromSnapshot(reader);
                    m_TypeTable.UserDefinedType = this;
                }
                Permissions = new Permissions(reader);
            }
            else
            {
                Permissions = new Permissions(this);
            }

            if (version >= 7.2f)
                Authorization = reader.ReadString();

            if (version >= 11.45f)
            {
                DeserializeScriptSources(reader);
            }
            // Dependent type names exist from format 13.21; before that the array stays null.
            if (version >= 13.21f)
            {
                count = reader.ReadInt32();
                m_DependentUDTNamesFromSerialization = new string[count];
                for (int i = 0; i < count; i++)
                {
                    m_DependentUDTNamesFromSerialization[i] = reader.ReadString();
                }
            }
        }

        void DeserializeScriptSources(NullableBinaryReader reader)
        {
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        /// <summary>
        /// Must run after the whole database has been read, because every stored name is looked up
        /// in the database's collections. The dependency collections are rebuilt from scratch and
        /// presized from the name arrays.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            if (m_RuleNameFromSerialization.Length != 0)
            {
                Rule = database.Rules[m_RuleNameFromSerialization];
            }
            if (m_DefaultNameFromSerialization.Length != 0)
            {
                Default = database.Defaults[m_DefaultNameFromSerialization];
            }
            DependentFunctions = new Functions(CaseSensitive, m_DependentFunctionNamesFromSerialization.Length);
            DependentTables = new Tables(CaseSensitive, m_DependentTableNamesFromSerialization.Length);
            DependentProcedures = new StoredProcedures(CaseSensitive,
                                                       m_DependentProcedureNamesFromSerialization.Length);
            // Not presized, since its name array may be null.
            DependentTypes = new UserDefinedTypes(CaseSensitive);
            foreach (string functionName in m_DependentFunctionNamesFromSerialization)
            {
                DependentFunctions.Add(database.Functions[functionName]);
            }

            foreach (string tableName in m_DependentTableNamesFromSerialization)
            {
                DependentTables.Add(database.Tables[tableName]);
            }

            foreach (string procName in m_DependentProcedureNamesFromSerialization)
            {
                DependentProcedures.Add(database.StoredProcedures[procName]);
            }
            // The null coalescing covers snapshots below 13.21 that carry no dependent type names.
            foreach (var name in m_DependentUDTNamesFromSerialization ?? Enumerable.Empty<string>())
            {
                DependentTypes.Add(database.UserDefinedTypes[name]);
            }
            // A non-empty assembly name is what marks the type as CLR, and that later routes
            // GetSQL to the EXTERNAL NAME form.
            if (!string.IsNullOrEmpty(ClrAssemblyNameFromSerialization))
            {
                Assembly = database.Assemblies[ClrAssemblyNameFromSerialization];
                // if we have the name it's a CLR type
                CLRObject = true;
            }
            // Both table patch-up passes run, in this order, on the snapshot reader that produced
            // the type table.
            if (m_TypeTable != null)
            {
                m_TypeTableFromSnapshot.PatchUpAfterDeserialization(database);
                m_TypeTableFromSnapshot.PatchUpAfterDeserialization2(database);
            }
            // The temporary names are dropped once resolved, so this method is single-use: a
            // second call would dereference the null rule name.
            m_RuleNameFromSerialization = null;
            m_DefaultNameFromSerialization = null;
            m_DependentFunctionNamesFromSerialization = null;
            m_DependentProcedureNamesFromSerialization = null;
            m_DependentTableNamesFromSerialization = null;
            // Permissions are patched last, with this type as their owner.
            Permissions.PatchUpAfterDeserialization(this);
        }

        /// <summary>
        /// Returns null when nothing is stored under the default key, since TryGetValue leaves the
        /// out value at its default.
        /// </summary>
        public ScriptSource ScriptSourceForDefault
        {
            get
            {
                ScriptSource scriptSource;
                m_ScriptSources.TryGetValue(c_DefaultValueScriptSourceKey, out scriptSource);
                return scriptSource;
            }

            internal set { m_ScriptSources[c_DefaultValueScriptSourceKey] = value; }
        }

        /// <summary>
        /// Same lookup as ScriptSourceForDefault under the rule key; null when absent.
        /// </summary>
        public ScriptSource ScriptSourceForRule
        {
            get
            {
                ScriptSource scriptSource;
                m_ScriptSources.TryGetValue(c_RuleScriptSourceKey, out scriptSource);
                return scriptSource;
            }

            internal set { m_ScriptSources[c_RuleScriptSourceKey] = value; }
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.UserDefinedType; }
        }

        /// <summary>
        /// Interning lets objects with equal names share one string instance.
        /// </summary>
        public override string Name
        {
            internal set
            {
                base.Name = Utils.Intern(value);
            }
        }

        internal Tables DependentTables { get; private set; }

        internal Functions DependentFunctions { get; private set; }

        internal StoredProcedures DependentProcedures { get; private set; }

        internal UserDefinedTypes DependentTypes { get; private set;}

        public Rule Rule { get; internal set; }

        public Default Default { get; internal set; }

        public string BaseTypeName
        {
            get { return m_BaseTypeName; }
            internal set { m_BaseTypeName = Utils.Intern(value); }
        }

        public bool AllowNulls { get; internal set; }

        public int Length { get; internal set; }

        public int Precision
        {
            get { return m_SqlTypeInfo.Precision; }
            internal set { m_SqlTypeInfo.Precision = value; }
        }

        public int Scale
        {
            get { return m_SqlTypeInfo.Scale; }
            internal set { m_SqlTypeInfo.Scale = value; }
        }

        public SqlType SqlType
        {
            get { return m_SqlTypeInfo.SqlType; }
            internal set { m_SqlTypeInfo.SqlType = value; }
        }

        public bool CLRObject { get; internal set; }
        public ClrAssembly Assembly { get; internal set; }
        public string AssemblyClass { get; internal set; }

        internal string ClrAssemblyNameFromSerialization { get; set; }

        internal bool DefaultBindingWithFutureOnly { get; set; }

        internal bool RuleBindingWithFutureOnly { get; set; }

        /// <summary>
        /// Setting a table also points its UserDefinedType back at this type, keeping the two-way
        /// link consistent; assigning null clears only this side.
        /// </summary>
        public Table TypeTable
        {
            get { return m_TypeTable; }

            internal set
            {
                m_TypeTable = value;
                if (m_TypeTable != null && m_TypeTable.UserDefinedType != this)
                {
                    m_TypeTable.UserDefinedType = this;
                }
            }
        }

        /// <summary>
        /// Two types are equal only when CompareWith yields no differences; a target of any other
        /// kind is unequal.
        /// </summary>
        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var udt = target as UserDefinedType;
            if (udt == null)
            {
                return false;
            }

            return !CompareWith(udt, context).Any();
        }

        /// <summary>
        /// The cast throws InvalidCastException when handed a different ISqlComparable type.
        /// </summary>
        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((UserDefinedType) obj, context);
        }


        /// <summary>
        /// Yields differences lazily in a fixed order: name, owner, nullability, base type, length,
        /// type info, CLR details, table columns, bindings, extended properties, then permissions.
        /// Each one carries user-defined-type context.
        /// </summary>
        internal IEnumerable<EqualityDifference> CompareWith(UserDefinedType target, ComparisonContext context)
        {
            var options = context.Options;
            if (!Utils.IdenticalStrings(Name, target.Name, options))
            {
                yield return Difference(ss => ss.Name, target);
            }
            // An owner mismatch and a schema authorization mismatch are both reported as one Owner
            // difference, each unless its ignore option is on.
            if ((!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, target.Owner, options))
                || (!options.AreAllEnabled(Options.IgnoreSchemaObjectAuthorization) && !Utils.IdenticalStrings(Authorization, target.Authorization, options)))
            {
                yield return Difference(ss => ss.Owner, target);
            }
            if (AllowNulls != target.AllowNulls)
            {
                yield return Difference("Allow NULLs", ss => ss.AllowNulls, target);
            }
            if (!Utils.IdenticalStrings(m_BaseTypeName, target.BaseTypeName, options))
            {
                yield return Difference("Base type name", ss => ss.BaseTypeName, target);
            }
            // Length counts only for types that have a length and only when either side is
            // positive. For example, 0 against -1 yields nothing, while 50 against -1 (max) is a
            // difference.
            if (target.Length != Length && (SqlType.HasLength() && (Length > 0 || target.Length > 0)))
            {
                yield return Difference(ss => ss.Length, target);
            }
            if (!m_SqlTypeInfo.Equals(target.m_SqlTypeInfo, options))
            {
                yield return Difference("Data type", ss => ss.m_SqlTypeInfo, target);
            }
            // CLR assembly and class are checked only for ClrType types.
            if (SqlType == SqlType.ClrType)
            {
                if (!Utils.AreDatabaseObjectNamesEqual(Assembly, ClrAssemblyNameFromSerialization, target.Assembly, target.ClrAssemblyNameFromSerialization, options))
                {
                    yield return Difference("CLR assembly", ss => ss.ClrAssemblyNameFromSerialization, target);
                }
                if (!Utils.IdenticalStrings(target.AssemblyClass, AssemblyClass, options))
                {
                    yield return Difference("CLR class", ss => ss.AssemblyClass, target);
                }
            }
            // Table types compare their column tables with IgnoreConstraintNames added to the
            // options; this reads m_TypeTable directly, so a table type is expected to have one.
            if (SqlType == SqlType.Table)
            {
                foreach (var diff in m_TypeTable.CompareWith(target.TypeTable, context.WithOptions(options.Plus(Options.IgnoreConstraintNames))))
                {
                    yield return EqualityDifferenceFactory.AddContext(diff, this, target);
                }
            }
            // Bindings compare by fully qualified name: missing on both sides counts as equal, and
            // missing on one side is a difference.
            if (!options.AreAllEnabled(Options.IgnoreBindings))
            {
                if (target.Default == null)
                {
                    if (Default != null)
                    {
                        yield return Difference(ss => ss.Default, target);
                    }
                }
                else
                {
                    if (Default == null)
                    {
                        yield return Difference(ss => ss.Default, target);
                    }
                    else if (!Utils.IdenticalStrings(Default.FullyQualifiedName, target.Default.FullyQualifiedName, options))
                    {
                        yield return Difference("Name", ss => ss.Default.FullyQualifiedName, target);
                    }
                }
                if (target.Rule == null)
                {
                    if (Rule != null)
                    {
                        yield return Difference(ss => ss.Rule, target);
                    }
                }
                else
                {
                    if (Rule == null)
                    {
                        yield return Difference(ss => ss.Rule, target);
                    }
                    else if (!Utils.IdenticalStrings(Rule.FullyQualifiedName, target.Rule.FullyQualifiedName, options))
                    {
                        yield return Difference("Name", ss => ss.Rule.FullyQualifiedName, target);
                    }
                }
            }

            foreach (var diff in ExtendedProperties.CompareWith(ExtendedProperties, target.ExtendedProperties, context))
            {
                yield return EqualityDifferenceFactory.AddContext(diff, this, target);
            }

            foreach (var diff in Permissions.CompareWith(target.Permissions, context))
            {
                yield return EqualityDifferenceFactory.AddContext(diff, this, target);
            }
        }

        /// <summary>
        /// Labels each difference from this class as a user defined type, with both sides attached.
        /// </summary>
        private EqualityDifference AddContext(EqualityDifference diff, UserDefinedType other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "User defined type", this, other);
        }

        /// <summary>
        /// Builds a difference for the property that the expression accesses, then adds the type
        /// context.
        /// </summary>
        EqualityDifference Difference<T>(Expression<Func<UserDefinedType, T>> propertyAccessorExpression, UserDefinedType other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other), other);
        }

        EqualityDifference Difference<T>(string name, Expression<Func<UserDefinedType, T>> propertyAccessorExpression, UserDefinedType other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, propertyAccessorExpression, this, other), other);
        }

        /// <summary>
        /// Adds the CREATE TYPE batch, followed by the configured error handling, to a section
        /// builder.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new CreateTypeStatement(this, options));
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// CLR types take the EXTERNAL NAME form whatever their SqlType; all others use the alias
        /// or table form.
        /// </summary>
        internal string GetSQL(Options options, IFeatureChecker targetFeatures)
        {
            if (CLRObject)
            {
                string sql = GetSQLForCLRObjectType();
                return sql;
            }
            return GetSQLForPost2005(options, targetFeatures);
        }

        /// <summary>
        /// Builds CREATE TYPE [owner].name, then FROM and the base type for alias types, or AS and
        /// the table body when a type table exists.
        /// </summary>
        string GetSQLForPost2005(Options options, IFeatureChecker targetFeatures)
        {
            var sql = new StringBuilder();

            sql.Append("CREATE TYPE [");
            sql.Append(Owner);
            sql.Append("].");
            sql.Append(QualifiedName);

            if (m_TypeTable == null)
            {
                sql.Append(" FROM ");
                sql.Append(m_BaseTypeName);
                // Appends the type arguments: precision and scale for decimal and numeric, such as
                // (18, 2), a scale for the listed date/time types, or a length for types that have
                // one.
                switch (SqlType)
                {
                    case SqlType.Decimal:
                    case SqlType.Numeric:
                        sql.Append(" (");
                        sql.Append(Precision);
                        sql.Append(", ");
                        sql.Append(Scale);
                        sql.Append(")");
                        break;
                    case SqlType.DateTime2:
                    case SqlType.DateTimeOffset:
                    case SqlType.Time:
                        if (Scale != 7)
                        {
                            //default scale for these types is 7
                            sql.Append(" (");
                            sql.Append(Scale);
                            sql.Append(")");
                        }
                        break;
                    default:
                        if (SqlType.HasLength())
                        {
                            sql.Append(" (");
                            // A Length of 0 or less prints max, so Length -1 on varchar gives
                            // varchar (max) and Length 50 gives varchar (50).
                            sql.Append(Length <= 0 ? "max" : Length.ToString());
                            sql.Append(")");
                        }
                        break;
                }
                // Nullability is scripted only for alias types; table types take theirs from the
                // table body.
                sql.Append(AllowNulls ? " NULL" : " NOT NULL");
            }
            else
            {
                sql.Append(" AS ");
                sql.Append(TableSql.TypeTableBodySQL(m_TypeTable, options, targetFeatures));
            }

            return sql.ToString();
        }

        /// <summary>
        /// Uses CRLF line breaks and builds the class reference from the assembly object, the
        /// serialized assembly name and the class name.
        /// </summary>
        internal string GetSQLForCLRObjectType()
        {
            return string.Format("CREATE TYPE [{0}].{1}\r\nEXTERNAL NAME {2}\r\n",
                Owner,
                QualifiedName,
                ClrAssembly.BuildClassMethodReference(Assembly, ClrAssemblyNameFromSerialization, AssemblyClass));
        }

        /// <summary>
        /// Produces a type region holding the creation and authorization, then permission regions,
        /// then extended property regions, and a Bindings region only when a rule or default
        /// binding was written.
        /// </summary>
        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            Regions regions = new Regions();

            StringWriter writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            GetAlterAuthSql(writer, options);
            regions.Add(new Region("User defined type", writer.ToString()));

            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);

            // Emptying the writer makes the Bindings region hold only the binding batches written
            // below.
            writer.Length = 0;
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            if (!options.AreAllEnabled(Options.IgnoreBindings))
            {
                // Single quotes are doubled inside the N'' literals, so a name such as a'b becomes
                // a''b.
                string bindingUDTName = FullyQualifiedName.Replace("'", "''");
                if (Rule != null)
                {
                    // Error handling is emitted both before and after each binding batch.
                    writer.AddErrorHandling(options);
                    writer.AddBatch("EXEC sp_bindrule N'" + Rule.FullyQualifiedName.Replace("'", "''") + "', N'" + bindingUDTName + "'");
                    writer.AddErrorHandling(options);
                }

                if (Default != null)
                {
                    writer.AddErrorHandling(options);
                    writer.AddBatch("EXEC sp_bindefault N'" + Default.FullyQualifiedName.Replace("'", "''") + "', N'" + bindingUDTName + "'");
                    writer.AddErrorHandling(options);
                }
            }
            if (writer.Length != 0)
            {
                regions.Add(new Region("Bindings", writer.ToString()));
            }
            return regions;
        }

        /// <summary>
        /// Object class keyword returned to the inherited authorization members.
        /// </summary>
        protected override string AuthType
        {
            get { return "TYPE"; }
        }
    }
}
