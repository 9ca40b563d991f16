using System;
using System.Globalization;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    /// <summary>
    /// Very simple implementation of ISqlObject. <see cref="ISqlObject"/>
    /// </summary>
    public sealed class BasicSqlObject : ISqlObject, IEquatable<ISqlObject>
    {
        /// <summary>
        /// Create a new SQL object
        /// </summary>
        /// <param name="schema">Schema to which object belongs</param>
        /// <param name="name">Name of object being referenced</param>
        public BasicSqlObject(string schema, string name) : this(schema, name, string.Empty, string.Empty, SqlObjectType.UnknownObject, true, true)
        { }
        /// <summary>
        /// Create a new SQL object
        /// </summary>
        /// <param name="schema">Schema to which object belongs</param>
        /// <param name="name">Name of object being referenced</param>
        /// <param name="type">Type of object being referenced</param>
        public BasicSqlObject(string schema, string name, SqlObjectType type) : this(schema, name, string.Empty, string.Empty, type, true, true) { }
        /// <summary>
        /// Create a new SQL object
        /// </summary>
        /// <param name="schema">Schema to which object belongs</param>
        /// <param name="name">Name of object being referenced</param>
        /// <param name="type">Type of object being referenced</param>
        /// <param name="caseSensitive">True if this object will use case-sensitive equality. This should only be true if you are trying to differentiate between single quoted identifiers and other identifiers.</param>
        public BasicSqlObject(string schema, string name, SqlObjectType type, bool caseSensitive) : this(schema, name, string.Empty, string.Empty, type, caseSensitive, true) { }
        /// <summary>
        /// Create a new SQL object
        /// </summary>
        /// <param name="schema">Schema to which object belongs</param>
        /// <param name="name">Name of object being referenced</param>
        /// <param name="server">Server to which object belongs</param>
        /// <param name="database">Database to which object belongs</param>
        /// <param name="type">Type of object being referenced</param>
        /// <param name="caseSensitive">True if this object will use case-sensitive equality. This should only be true if you are trying to differentiate between single quoted identifiers and other identifiers.</param>
        public BasicSqlObject(string schema, string name, string server, string database, SqlObjectType type, bool caseSensitive) : this(schema, name, server, database, type, caseSensitive, true) { }
        /// <summary>
        /// Create a new SQL object
        /// </summary>
        /// <param name="schema">Schema to which object belongs (to be consistent with SQL, this should always be the parent schema of the object. In case of a trigger, this is not the  parent table's schema but in fact the trigger's schema)</param>
        /// <param name="name">Name of object being referenced</param>
        /// <param name="server">Server to which object belongs (if unknown, use an empty String)</param>
        /// <param name="database">Database to which object belongs (if unknown, use an empty String)</param>
        /// <param name="type">Type of object being referenced</param>
        /// <param name="caseSensitive">True if this object will use case-sensitive equality. This should only be true if you are trying to differentiate between single quoted identifiers and other identifiers.</param>
        /// <param name="exists">True if this object definitely exists in the target database schema</param>
        public BasicSqlObject(string schema, string name, string server, string database, SqlObjectType type, bool caseSensitive, bool exists)
        {
            // Name and schema must be non-null because equality and hashing call methods on them
            // directly; empty strings are allowed, null is not.
            if (null == name)
            {
                throw new ArgumentNullException(nameof(name), "Sql object names must not be null");
            }
            if (null == schema)
            {
                throw new ArgumentNullException(nameof(schema), "Sql schema names must not be null");
            }
            // The None type skips the scope check, so an untyped reference may carry a schema or
            // an empty one.
            if (SqlObjectType.UnknownObject != type)
            {
                // A type with no database-scoped flag set counts as schema-scoped and needs a
                // non-empty schema.
                if (((type & SqlObjectType.DatabaseScopedObjectTypes) == 0) && (schema == string.Empty))
                {
                    throw new ArgumentOutOfRangeException(nameof(schema), "A schema must be specified for schema-scoped objects");
                }
                // If any database-scoped flag is set, the schema must be empty, even when
                // schema-scoped flags are also set.
                if (((type & SqlObjectType.DatabaseScopedObjectTypes) != 0) && (schema != string.Empty))
                {
                    throw new ArgumentOutOfRangeException(nameof(schema), "A schema must not be specified for database-scoped objects");
                }
            }

            // Database and server use the empty string, never null, to mean unknown; comparison
            // treats empty as a wildcard.
            if (null == database)
            {
                throw new ArgumentNullException(nameof(database), "Sql databases must not be null (use String.Empty if this is unknown or irrelevant)");
            }
            if (null == server)
            {
                throw new ArgumentNullException(nameof(server), "Sql servers must not be null (use String.Empty if this is unknown or irrelevant)");
            }
            Object = name;
            Schema = schema;
            Database = database;
            Server = server;
            Type = type;
            CaseSensitive = caseSensitive;
            Exists = exists;
        }

        /// <summary>
        /// A plain object reference is never an alias and never derived from an element, so these
        /// are always null.
        /// </summary>
        public string AliasedTo => null;

        public Element DerivedFrom => null;

        public string Object { get; }
        public string Schema { get; }
        public string Database { get; }
        public string Server { get; }
        public bool CaseSensitive { get; }

        public SqlObjectType Type { get; }

        /// <summary>
        /// Culture is fixed to invariant so lowercasing, and therefore equality and hashing, does
        /// not depend on the thread's culture.
        /// </summary>
        public CultureInfo Culture => CultureInfo.InvariantCulture;

        public bool Exists { get; }

        /// <summary>
        /// Each side is lowered with its own culture, so two objects with different cultures may
        /// lower the same letters differently.
        /// </summary>
        private static bool CaseInsensitiveCompare(string a, string b, CultureInfo aCulture, CultureInfo bCulture)
        {
            var loweredA = a.ToLower(aCulture);
            var loweredB = b.ToLower(bCulture);
            return loweredA.Equals(loweredB);
        }

        public static bool BasicCompare(ISqlObject a, ISqlObject b)
        {
            // Null on either side is never equal, including null compared with null.
            if ((a == null) || (b == null))
            {
                return false;
            }
            // Types are flag sets: two typed objects match only when they share at least one flag,
            // while None on either side matches any type.
            if ((SqlObjectType.UnknownObject != a.Type) && (SqlObjectType.UnknownObject != b.Type) && ((a.Type & b.Type) == 0))
            {
                //Disallow procedures == functions, as they are different objects with the same name
                return false;
            }
            // DerivedFrom is compared by reference, so equal names from different source elements
            // stay distinct.
            if (!ReferenceEquals(a.DerivedFrom, b.DerivedFrom))
            {
                //Disallow selecting * from #table where #table has more than one column named x and we're comparing x
                return false;
            }
            bool ret;
            // Exact ordinal comparison applies only when both sides are case-sensitive; if either
            // is insensitive, the insensitive path is used.
            if (a.CaseSensitive && b.CaseSensitive)
            {
                ret = true;
                if (!a.Object.Equals(b.Object))
                {
                    ret = false;
                }
                else if (!a.Schema.Equals(b.Schema))
                {
                    ret = false;
                }
                else if (a.Database != string.Empty && b.Database != string.Empty && !a.Database.Equals(b.Database))
                {
                    ret = false;
                }
                else if (a.Server != string.Empty && b.Server != string.Empty && !a.Server.Equals(b.Server))
                {
                    ret = false;
                }
            }
            else
            {
                // Another ISqlObject implementation may return a null Culture, so invariant is
                // used as the fallback.
                var aCul = a.Culture ?? CultureInfo.InvariantCulture;
                var bCul = b.Culture ?? CultureInfo.InvariantCulture;
                ret = true;
                if (!CaseInsensitiveCompare(a.Object, b.Object, aCul, bCul))
                {
                    ret = false;
                }
                else if (!CaseInsensitiveCompare(a.Schema, b.Schema, aCul, bCul))
                {
                    ret = false;
                }
                else if (a.Database != string.Empty && b.Database != string.Empty && !CaseInsensitiveCompare(a.Database, b.Database, aCul, bCul))
                {
                    ret = false;
                }
                else if (a.Server != string.Empty && b.Server != string.Empty && !CaseInsensitiveCompare(a.Server, b.Server, aCul, bCul))
                {
                    ret = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// Database, server, type and case sensitivity are not hashed, because equality treats an
        /// empty database or server as a wildcard, accepts overlapping type flags or None, and
        /// falls back to the insensitive path when either side is insensitive.
        /// </summary>
        public static int GetHashCode(ISqlObject obj)
        {
            int ret;
            if (obj.CaseSensitive)
            {
                // Lowered as well, since a sensitive object can equal an insensitive one.
                ret = obj.Object.ToLower(obj.Culture).GetHashCode();
                ret ^= obj.Schema.ToLower(obj.Culture).GetHashCode();
            }
            else
            {
                // Unlike BasicCompare, there is no fallback when Culture is null.
                var culture = obj.Culture;
                ret = obj.Object.ToLower(culture).GetHashCode();
                ret ^= obj.Schema.ToLower(culture).GetHashCode();
            }
            return ret;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ISqlObject);
        }

        public bool Equals(ISqlObject obj)
        {
            return !(obj is BuiltInDataTypeObject) && BasicCompare(this, obj);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }
    }
    /// <summary>
    /// Object representing a built in data type (i.e. char, varchar, int, etc)
    /// It does not have a schema and is case-insensitive.
    /// </summary>
    public sealed class BuiltInDataTypeObject : ISqlObject, IEquatable<ISqlObject>
    {
        private readonly global::ZalriLio.DalbeBex.ASTParser.Syntax.DataType.DataTypeName m_Name;

        /// <summary>
        /// DataTypeName is a type nested in DataType; the full global path avoids the name clash
        /// with this namespace.
        /// </summary>
        public BuiltInDataTypeObject(global::ZalriLio.DalbeBex.ASTParser.Syntax.DataType.DataTypeName name)
        {

            if (null == name)
            {
                throw new ArgumentNullException(nameof(name));
            }
            m_Name = name;
        }

        public string AliasedTo => null;

        public Element DerivedFrom => null;

        public string Object => m_Name.Object;

        public string Schema => string.Empty;

        public string Database => string.Empty;

        public string Server => string.Empty;

        public SqlObjectType Type => SqlObjectType.BuiltInDataType;

        public bool CaseSensitive => false;

        public CultureInfo Culture => CultureInfo.InvariantCulture;

        /// <summary>
        /// Built-in types are reported as not existing in the target database schema.
        /// </summary>
        public bool Exists => false;

        public override bool Equals(object obj)
        {
            return Equals(obj as ISqlObject);
        }
        /// <summary>
        /// Equality is by built-in type only, so different spellings of one type compare equal, and
        /// any non-built-in object never does.
        /// </summary>
        public bool Equals(ISqlObject obj)
        {
            var casted = obj as BuiltInDataTypeObject;
            return null != casted && (casted.m_Name.BuiltInType == m_Name.BuiltInType);
        }

        public override int GetHashCode()
        {
            // The hash uses the built-in type, not the name's spelling, matching equality.
            return m_Name.BuiltInType.GetHashCode();
        }
    }
}
