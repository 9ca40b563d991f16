/*
 * Models one Oracle object privilege grant and decides, for each compared schema, which side of
 * the grant that schema stands on. The reader Factory copies a row into an
 * InitializationContainer, and GetPrivTargets classifies it per schema as My (schema is grantee),
 * Others (schema owns it) or Inner (both). One subclass instance is built per classification, all
 * sharing a BindingKey when there are several. The constructor parses privilege and type group,
 * and Init derives Schema and OtherSchema, which drive IsExternal and IsRelevant. Equality skips
 * Owner where the type group needs no schema, and Merge folds duplicate grants.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    /// <summary>
    /// For a grant received by the schema, the grantee is that schema itself, so Grantee is masked
    /// out of the relevant columns.
    /// </summary>
    internal class ObjectPrivilege_My : ObjectPrivilege
    {
        public override EOPrType PrivilegeTargetType => EOPrType.My;

        public override ObjPrivRelevantColumns RelevantColumns
        {
            get { return base.RelevantColumns & ~ObjPrivRelevantColumns.Grantee; }
        }

        public ObjectPrivilege_My(InitializationContainer container) : base(container)
        {
        }
    }

    internal class ObjectPrivilege_Others : ObjectPrivilege
    {
        public override EOPrType PrivilegeTargetType => EOPrType.Others;

        public override ObjPrivRelevantColumns RelevantColumns
        {
            // Masks the column that names the owning schema: ObjectName for USER grants, Owner
            // otherwise. For a USER grant, Owner is already gone from the base value, so both
            // Owner and ObjectName end up removed.
            get { return base.RelevantColumns & ~RelevantColumnByTypeGroup; }
        }

        public ObjectPrivilege_Others(InitializationContainer container) : base(container)
        {
        }
    }

    internal class ObjectPrivilege_Inner : ObjectPrivilege
    {
        public override EOPrType PrivilegeTargetType => EOPrType.Inner;

        public override ObjPrivRelevantColumns RelevantColumns
        {
            // Grantee and owner are both the schema, so both are masked. For example, an
            // Object-group grant keeps ObjectName and the rest but loses Grantee and Owner.
            get { return (base.RelevantColumns & ~ObjPrivRelevantColumns.Grantee) & ~RelevantColumnByTypeGroup; }
        }

        public ObjectPrivilege_Inner(InitializationContainer container) : base(container)
        {
        }
    }

    [Obfuscation(Exclude = true)]
    [DebuggerDisplay("{_DebugDisplayAll()}")]
    internal abstract class ObjectPrivilege : IObjectPrivilege
    {
        /// <summary>
        /// Carries the raw grant values from either Factory into the protected constructor. Only
        /// the parameter-list Factory fills BindingKey; the reader Factory leaves it null and sets
        /// keys on the built objects instead.
        /// </summary>
        public class InitializationContainer
        {
            public string Grantee;
            public string Owner;
            public string ObjectName;
            public string SubObjectName;
            public bool Grantable;
            public bool Hierarchy;
            public string ScriptedType;
            public string ObjectPrivilegeType;
            public string ObjectType;
            public object BindingKey;
        }

        public abstract EOPrType PrivilegeTargetType { get; }

        /// <summary>
        /// Builds a single privilege classified against cSchema alone; schemas, when given, only
        /// decides IsExternal. A grant where cSchema is neither owner nor grantee classifies as
        /// Error, and the inner Factory then throws InvalidOperationException.
        /// </summary>
        public static ObjectPrivilege Factory(
            string grantee,
            string owner,
            string objectName,
            string subObjectName,
            bool grantable,
            bool hierarchy,
            string objectPrivilegeType,
            string scriptedType,
            string cSchema,
            string objectType = null,
            object bindingKey = null,
            IEnumerable<string> schemas = null)
        {
            var container = new InitializationContainer()
            {
                Grantee = grantee,
                Owner = owner,
                ObjectName = objectName,
                SubObjectName = subObjectName,
                Grantable = grantable,
                Hierarchy = hierarchy,
                ScriptedType = scriptedType,
                ObjectPrivilegeType = objectPrivilegeType,
                ObjectType = objectType,
                BindingKey = bindingKey,
            };

            // build schemas parameter when null to enable existing tests to just work
            if (schemas == null)
                schemas = new[] {cSchema};

            return Factory(container, schemas, GetPrivTarget(container, cSchema));
        }

        /// <summary>
        /// Turns a classification into its subclass; Error or any unlisted value throws
        /// InvalidOperationException.
        /// </summary>
        internal static ObjectPrivilege Factory(InitializationContainer container, IEnumerable<string> schemas, EOPrType type)
        {
            ObjectPrivilege objectPrivilege;
            switch (type)
            {
                case EOPrType.My:
                    objectPrivilege = new ObjectPrivilege_My(container);
                    break;
                case EOPrType.Others:
                    objectPrivilege = new ObjectPrivilege_Others(container);
                    break;
                case EOPrType.Inner:
                    objectPrivilege = new ObjectPrivilege_Inner(container);
                    break;
                case EOPrType.Error:
                default:
                    throw new InvalidOperationException();
            }

            // A privilege is external unless both Schema and a non-null OtherSchema are in the
            // compared set. So every Inner grant, and every Others grant to PUBLIC, is marked
            // external.
            if (!schemas.Contains(objectPrivilege.Schema) ||
                objectPrivilege.OtherSchema == null || !schemas.Contains(objectPrivilege.OtherSchema))
            {
                objectPrivilege.IsExternal = true;
            }

            return objectPrivilege;
        }

        /// <summary>
        /// Because this is an iterator, the empty-set ArgumentException and every reader access
        /// happen on the first MoveNext, not at the call. The reader must therefore still be on the
        /// same row when enumeration starts.
        /// </summary>
        public static IEnumerable<ObjectPrivilege> Factory(IDataReader reader, Set<string> schemas, Options options)
        {
            if (schemas.Count <= 0)
                throw new ArgumentException();

            // The direct string casts need GRANTEE, TABLE_SCHEMA, TABLE_NAME and PRIVILEGE to hold
            // strings, while columns read with "as" become null for DBNull. GRANTABLE and
            // HIERARCHY are true only for the exact value "YES".
            var container = new InitializationContainer()
            {
                Grantee = (string) reader["GRANTEE"],
                Owner = (string) reader["TABLE_SCHEMA"],
                ObjectName = (string) reader["TABLE_NAME"],
                SubObjectName = reader["COLUMN_NAME"] as string,
                Grantable = reader["GRANTABLE"].Equals("YES"),
                Hierarchy = reader["HIERARCHY"].Equals("YES"),
                ScriptedType = reader["PRIV_TYPE"] as string,
                ObjectPrivilegeType = (string) reader["PRIVILEGE"],
                ObjectType = reader["OBJECT_TYPE"] as string,
            };

            // One row can yield a privilege per compared schema it touches. For example, HR
            // granting a privilege on HR.EMP to SCOTT, with a scripted type other than USER,
            // DIRECTORY or EDITION and schemas {HR, SCOTT}, yields Others for HR and My for SCOTT.
            var privTargets = GetPrivTargets(container, schemas).ToArray();

            var bindingRequired = privTargets.Length > 1;
            // Siblings from the same row share this one key object only when there are two or
            // more; a single result keeps BindingKey null.
            var key = new object();

            foreach (var privTarget in privTargets)
            {
                var objectPrivilege = Factory(container, schemas, privTarget);
                if (bindingRequired)
                {
                    objectPrivilege.BindingKey = key;
                }

                // Relevance is tested per instance, so one sibling may be yielded while another
                // from the same row is dropped.
                if (objectPrivilege.IsRelevant(options, schemas))
                {
                    yield return objectPrivilege;
                }
            }
        }

        private static IEnumerable<EOPrType> GetPrivTargets(InitializationContainer container, Set<string> schemas)
        {
            foreach (var objectPrivilege in schemas)
            {
                var target = GetPrivTarget(container, objectPrivilege);

                if (target != EOPrType.Error)
                {
                    yield return target;
                }
            }
        }

        private static EOPrType GetPrivTarget(InitializationContainer container, string schema)
        {
            // Double quotes are trimmed from the schema only, and the comparison is ordinal and
            // case-sensitive. So a schema given as HR wrapped in double quotes matches owner HR,
            // while lower-case hr does not.
            bool IsEqual(string a) => string.CompareOrdinal(a, schema.Trim(new [] {'"'})) == 0;

            // For schema-scoped types, including a null ScriptedType, ownership means Owner equals
            // the schema; for USER grants the schema must equal ObjectName. DIRECTORY and EDITION
            // grants are never owned by any schema.
            var flagOwner = SchemaRequiredFromScriptedType(container.ScriptedType) ? IsEqual(container.Owner) : container.ScriptedType == "USER" && IsEqual(container.ObjectName);
            var flagGrantee = IsEqual(container.Grantee);

            if (flagOwner && flagGrantee)
            {
                // type of object privilege whose grantee and owner are the same user
                return EOPrType.Inner;
            }

            if (flagOwner)
            {
                // type of object privilege whose owner is the target user, used to script e.g. grant objpriv on user.owner to x;
                return EOPrType.Others;
            }

            if (flagGrantee)
            {
                // type of object privilege that has been given to the target user
                return EOPrType.My;
            }

            return EOPrType.Error;
        }

        protected ObjectPrivilege(InitializationContainer container)
        {
            Grantee = container.Grantee;
            Owner = container.Owner;
            ObjectName = container.ObjectName;
            SubObjectName = container.SubObjectName;
            Grantable = container.Grantable;
            Hierarchy = container.Hierarchy;
            ScriptedType = container.ScriptedType;
            BindingKey = container.BindingKey;

            // An unrecognized privilege text parses to Error, and the raw text is kept in
            // UnknownPrivilegeType. Equality and hashing then use that text instead of the enum.
            PrivilegeType = SKE<ObjectPrivilegeType>.GetTypeFromString(container.ObjectPrivilegeType);
            if (PrivilegeType == ObjectPrivilegeType.Error)
                UnknownPrivilegeType = container.ObjectPrivilegeType;
            // The type group comes from ScriptedType first and falls back to ObjectType only when
            // that gives Error.
            TypeGroup = SKE<ObjPrivTypeGroup>.GetTypeFromString(ScriptedType);
            if (TypeGroup == ObjPrivTypeGroup.Error)
                TypeGroup = SKE<ObjPrivTypeGroup>.GetTypeFromString(container.ObjectType);

            // Init runs inside the base constructor and reads the virtual PrivilegeTargetType.
            // This works because the overrides return constants; an override that read subclass
            // fields would see them unset here.
            this.Init();
        }

        /// <summary>
        /// Initialize schema column based on privilege type.
        /// Schema will determine whether the privilege is relevant.
        /// </summary>
        private void Init()
        {
            this.ToPublic = string.Equals(this.Grantee, "PUBLIC", StringComparison.OrdinalIgnoreCase);

            if (PrivilegeTargetType == EOPrType.Error)
                return;

            switch (this.PrivilegeTargetType)
            {
                case EOPrType.My:
                    this.Schema = this.Grantee;
                    // For a received grant, the other side is the schema holding the object:
                    // ObjectName for USER grants, Owner otherwise.
                    this.OtherSchema = TypeGroup == ObjPrivTypeGroup.User ? this.ObjectName : this.Owner;
                    break;
                case EOPrType.Others:
                    this.Schema = TypeGroup == ObjPrivTypeGroup.User ? this.ObjectName : this.Owner;
                    // Grants to PUBLIC get no other schema, which marks them external in Factory
                    // and lets IsRelevant accept them on Schema alone.
                    this.OtherSchema = this.ToPublic ? null : this.Grantee;
                    break;
                case EOPrType.Inner:
                    this.Schema = this.Grantee;
                    this.OtherSchema = null;
                    break;
            }

            // Schema stays null only when its source column was null, such as a null Grantee on a
            // My or Inner grant, and such a privilege is rejected.
            if (this.Schema == null)
                throw new InvalidOperationException();
        }

        public string Schema { get; private set; }
        public string OtherSchema { get; private set; }

        public string Grantee { get; }
        public string Owner { get; }
        public string ObjectName { get; }
        public string SubObjectName { get; }
        public bool Grantable { get; private set; }
        public bool Hierarchy { get; private set; }
        public ObjectPrivilegeType PrivilegeType { get; }
        public string UnknownPrivilegeType { get; }
        public ObjPrivTypeGroup TypeGroup { get; private set; }
        public bool ToPublic { get; private set; }

        protected ObjPrivRelevantColumns RelevantColumnByTypeGroup
        {
            get
            {
                // For USER grants the schema name sits in ObjectName, otherwise in Owner; the
                // Others and Inner subclasses mask whichever this returns.
                return TypeGroup == ObjPrivTypeGroup.User ? ObjPrivRelevantColumns.ObjectName : ObjPrivRelevantColumns.Owner;
            }
        }

        public virtual ObjPrivRelevantColumns RelevantColumns
        {
            // Owner is dropped whenever IsSchemaRequired is false: for USER, DIRECTORY and EDITION
            // groups, and for unparsed groups whose scripted type is one of those words.
            get { return IsSchemaRequired ? ObjPrivRelevantColumns.All : ObjPrivRelevantColumns.All & ~ObjPrivRelevantColumns.Owner; }
        }

        public bool IsColumnRelevant(ObjPrivRelevantColumns column)
        {
            // True when any bit of column is in RelevantColumns, so a combined mask asks whether
            // at least one of its columns is relevant.
            return (this.RelevantColumns & column) != 0;
        }

        public string GetScriptedType()
        {
            // Object-group and unlisted groups script no type keyword and return an empty string.
            // An unparsed group returns the raw ScriptedType, or empty when that is null.
            switch (TypeGroup)
            {
                case ObjPrivTypeGroup.Error:
                    return ScriptedType ?? string.Empty;
                case ObjPrivTypeGroup.Object:
                    break;
                case ObjPrivTypeGroup.User:
                    return "USER";
                case ObjPrivTypeGroup.Directory:
                    return "DIRECTORY";
                case ObjPrivTypeGroup.Edition:
                    return "EDITION";
                default:
                    break;
            }
            return string.Empty;
        }

        public PrivScriptAs ScriptAs => PrivScriptAs.Grant;

        public string ScriptedType { get; }

        public bool IsSchemaRequired
        {
            get
            {
                // Unparsed groups fall back to checking the scripted-type words, and any group not
                // listed counts as schema-required.
                switch (TypeGroup)
                {
                    case ObjPrivTypeGroup.Error:
                        return SchemaRequiredFromScriptedType(ScriptedType);
                    case ObjPrivTypeGroup.Object:
                        return true;
                    case ObjPrivTypeGroup.User:
                    case ObjPrivTypeGroup.Directory:
                    case ObjPrivTypeGroup.Edition:
                        return false;
                }
                return true;
            }
        }

        private static bool SchemaRequiredFromScriptedType(string scriptedType)
        {
            // Case-sensitive: null or any text other than these three exact words returns true.
            return scriptedType != "USER" && scriptedType != "DIRECTORY" && scriptedType != "EDITION";
        }

        public object BindingKey { get; set; }

        [DefaultValue(null)]
        public bool? IsCircular { get; set; }

        public bool IsExternal { get; private set; }

        /// <summary>
        /// After the queue and recycle-bin filters, a grant is kept in three cases. These are:
        /// cross-schema permissions are included; Schema and any OtherSchema are in the set; or it
        /// is a REFERENCES grant while cross-schema dependencies are not ignored. For example,
        /// SCOTT's My grant on HR.EMP with only SCOTT compared is kept for REFERENCES under that
        /// option, and otherwise dropped.
        /// </summary>
        public bool IsRelevant(Options options, Set<string> schemas)
        {
            // Ensure privs with a target of type queue or rule aren't returned.
            if (!IsQueuePrivilege(this.PrivilegeType) && !DatabaseFactory.s_RecycleBinObject.IsMatch(this.ObjectName))
            {
                if (this.PrivilegeTargetType == EOPrType.Error)
                    return false;

                // The sql from the parser will take care of this
                if (PrivilegeTargetType == EOPrType.Inner)
                    return false;

                // Always return if not filtering
                if (options[Option.IncludeCrossSchemaPermissions])
                {
                    return true;
                }

                // Filtering - is in the current schema
                if (schemas.Contains(this.Schema) && (this.OtherSchema == null || schemas.Contains(this.OtherSchema)))
                {
                    return true;
                }

                /**
                 * This is an extension to the scmp implementation: we can always consider the privilege as possibly relevant
                 * if it refers to another schema... the dependency checker will take care of the rest.
                 */
                if (!options[Option.IgnoreCrossSchemaDependencies]
                    && PrivilegeType == ObjectPrivilegeType.References)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsQueuePrivilege(ObjectPrivilegeType privilegeType)
        {
            return privilegeType == ObjectPrivilegeType.Enqueue || privilegeType == ObjectPrivilegeType.Dequeue;
        }

        public string _DebugDisplayColumn(object obj, ObjPrivRelevantColumns column)
        {
            // Prefixes "#" to a value whose column is masked out of RelevantColumns; a My grant,
            // for example, shows its grantee as #SCOTT.
            return $"{((RelevantColumns & column) == 0 ? "#" : string.Empty)}{obj}";
        }

        public string _DebugDisplayAll()
        {
            // Gives the shape "[group,privilege] owner.object -> grantee", with each masked part
            // marked by "#".
            return $"[{TypeGroup},{PrivilegeType}] {_DebugDisplayColumn(this.Owner, ObjPrivRelevantColumns.Owner)}." +
                   $"{_DebugDisplayColumn(this.ObjectName, ObjPrivRelevantColumns.ObjectName)} -> {_DebugDisplayColumn(this.Grantee, ObjPrivRelevantColumns.Grantee)}";
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return Equals((IObjectPrivilege) (ObjectPrivilege) obj);
        }

        public override int GetHashCode()
        {
            // Hashes the fields Equals compares, combined by multiplying by 397 and XOR. Owner
            // joins only when schema-required and SubObjectName only when present, matching the
            // conditions Equals uses.
            int hashCode = PrivilegeType == ObjectPrivilegeType.Error ? UnknownPrivilegeType.GetHashCode() : PrivilegeType.GetHashCode();
            hashCode = (hashCode * 397) ^ this.GetScriptedType().GetHashCode();
            if (this.IsSchemaRequired)
                hashCode = (hashCode * 397) ^ this.Owner.GetHashCode();
            hashCode = (hashCode * 397) ^ this.ObjectName.GetHashCode();
            if (this.SubObjectName != null)
                hashCode = (hashCode * 397) ^ this.SubObjectName.GetHashCode();
            hashCode = (hashCode * 397) ^ this.Grantee.GetHashCode();
            return hashCode;
        }

        public bool Equals(IObjectPrivilege other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // Grantable and Hierarchy are not compared, so two grants differing only in those
            // flags are equal.
            bool result = PrivilegeType == ObjectPrivilegeType.Error ? object.Equals(other.UnknownPrivilegeType, UnknownPrivilegeType) : other.PrivilegeType.Equals(PrivilegeType);
            result = result && other.GetScriptedType().Equals(this.GetScriptedType());
            if (IsSchemaRequired)
                result = result && object.Equals(other.Owner, this.Owner);
            result = result && object.Equals(other.ObjectName, this.ObjectName);
            // The sub-object is compared when either side has one, so equality does not depend
            // on which side calls it.
            if (SubObjectName != null || other.SubObjectName != null)
                result = result && object.Equals(other.SubObjectName, this.SubObjectName);
            result = result && object.Equals(other.Grantee, this.Grantee);
            return result;
        }

        /// <summary>
        /// Compares the same fields as Equals, but Owner, ObjectName and Grantee pass through
        /// MapSchema first. ObjectName is mapped because USER grants store a schema there, while
        /// SubObjectName is compared unmapped. With HR mapped to HR2, a grant on HR.EMP to SCOTT
        /// equals one on HR2.EMP to SCOTT: both owners map to HR2.
        /// </summary>
        protected bool CustomEquals(IObjectPrivilege other, Func<string, string> MapSchema)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            if (PrivilegeType == ObjectPrivilegeType.Error ? !object.Equals(other.UnknownPrivilegeType, UnknownPrivilegeType) : !other.PrivilegeType.Equals(PrivilegeType))
                return false;

            if (!other.GetScriptedType().Equals(this.GetScriptedType()))
                return false;

            if (IsSchemaRequired && !object.Equals(MapSchema(other.Owner), MapSchema(this.Owner)))
                return false;

            if (!object.Equals(MapSchema(other.ObjectName), MapSchema(this.ObjectName)) || !object.Equals(other.SubObjectName, this.SubObjectName))
                return false;

            if (!object.Equals(MapSchema(other.Grantee), MapSchema(this.Grantee)))
                return false;
            return true;
        }

        protected bool CustomEquals(object obj, Func<string, string> MapSchema)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return CustomEquals((ObjectPrivilege) obj, MapSchema);
        }

        protected int CustomGetHashCode(Func<string, string> MapSchema)
        {
            // Mirrors CustomEquals by hashing the mapped values, so grants that match under the
            // mapping land in the same bucket.
            int hashCode = PrivilegeType == ObjectPrivilegeType.Error ? UnknownPrivilegeType.GetHashCode() : PrivilegeType.GetHashCode();
            hashCode = (hashCode * 397) ^ GetScriptedType().GetHashCode();
            if (IsSchemaRequired)
                hashCode = (hashCode * 397) ^ MapSchema(Owner).GetHashCode();
            hashCode = (hashCode * 397) ^ MapSchema(ObjectName).GetHashCode();
            if (SubObjectName != null)
                hashCode = (hashCode * 397) ^ SubObjectName.GetHashCode();
            hashCode = (hashCode * 397) ^ MapSchema(this.Grantee).GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Equality comparer bound to one owner mapping; a name missing from the mapping maps to
        /// itself.
        /// </summary>
        private class CustomComparator : IEqualityComparer<IObjectPrivilege>
        {
            private IDictionary<string, string> OwnerMapping;

            public CustomComparator(IDictionary<string, string> OwnerMapping)
            {
                this.OwnerMapping = OwnerMapping;
            }

            protected string MapSchema(string Schema)
            {
                if (OwnerMapping.TryGetValue(Schema, out string MappedSchema))
                {
                    return MappedSchema;
                }
                else
                {
                    return Schema;
                }
            }

            public bool Equals(IObjectPrivilege x, IObjectPrivilege y)
            {
                return (x as ObjectPrivilege).CustomEquals(y, MapSchema);
            }

            public int GetHashCode(IObjectPrivilege obj)
            {
                return (obj as ObjectPrivilege).CustomGetHashCode(MapSchema);
            }
        }

        /// <summary>
        /// Returns a comparer for sets or lookups that match privileges under the given mapping;
        /// the instance it is called on plays no part.
        /// </summary>
        public IEqualityComparer<IObjectPrivilege> CreateComparator(IDictionary<string, string> OwnerMapping)
        {
            return new CustomComparator(OwnerMapping);
        }

        /// <summary>
        /// Mapping-free comparer shared as one instance. Unlike Equals, it decides from x alone
        /// whether Owner counts, and it always compares SubObjectName.
        /// </summary>
        public class JoinerComparer : IEqualityComparer<IObjectPrivilege>
        {
            public static JoinerComparer Comparer { get; } = new JoinerComparer();

            private JoinerComparer()
            {
            }

            public bool Equals(IObjectPrivilege x, IObjectPrivilege y)
            {
                if (x.PrivilegeType == ObjectPrivilegeType.Error ? !object.Equals(y.UnknownPrivilegeType, x.UnknownPrivilegeType) : !y.PrivilegeType.Equals(x.PrivilegeType))
                {
                    return false;
                }

                if (!y.GetScriptedType().Equals(x.GetScriptedType()))
                {
                    return false;
                }

                if (x.IsSchemaRequired && !object.Equals(y.Owner, x.Owner))
                {
                    return false;
                }

                if (!object.Equals(y.ObjectName, x.ObjectName) || !object.Equals(y.SubObjectName, x.SubObjectName))
                {
                    return false;
                }

                if (!object.Equals(y.Grantee, x.Grantee))
                {
                    return false;
                }

                return true;
            }

            public int GetHashCode(IObjectPrivilege obj)
            {
                int hashCode = obj.PrivilegeType == ObjectPrivilegeType.Error ? obj.UnknownPrivilegeType.GetHashCode() : obj.PrivilegeType.GetHashCode();
                hashCode = (hashCode * 397) ^ obj.GetScriptedType().GetHashCode();
                if (obj.IsSchemaRequired)
                {
                    hashCode = (hashCode * 397) ^ obj.Owner.GetHashCode();
                }

                hashCode = (hashCode * 397) ^ obj.ObjectName.GetHashCode();
                if (obj.SubObjectName != null)
                {
                    hashCode = (hashCode * 397) ^ obj.SubObjectName.GetHashCode();
                }

                hashCode = (hashCode * 397) ^ obj.Grantee.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Folds grants into the first item: its Grantable and Hierarchy become true if any item
        /// has them, and reading stops once both are true. Flags (false,false), (true,false),
        /// (false,true) leave the first item at (true,true) after reading all three. An empty
        /// sequence returns null, and the first item itself is changed and returned.
        /// </summary>
        public static ObjectPrivilege Merge(IEnumerable<ObjectPrivilege> items)
        {
            ObjectPrivilege result;

            using (var enumerator = items.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                    return null;

                result = enumerator.Current;
                bool grantable = result.Grantable;
                bool hierarchy = result.Hierarchy;

                while (!(grantable && hierarchy) && enumerator.MoveNext())
                {
                    var current = enumerator.Current;

                    if (current.Grantable)
                        grantable = true;

                    if (current.Hierarchy)
                        hierarchy = true;
                }

                result.Grantable = grantable;
                result.Hierarchy = hierarchy;
            }
            return result;
        }
    }
}
