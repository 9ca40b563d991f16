/*
 * Identifies a schema object by its object type, schema and name, as an immutable value that can
 * serve as a dictionary key. The type can come from an Oracle type name string, from the
 * interfaces a schema object implements, or be given directly; the first two constructors
 * translate it and then chain to the third, which stores the values. Equality compares all three
 * fields with ordinal string comparison, and the hash mixes the same fields so that equal
 * references hash alike. ToString renders the type followed by the fully qualified name.
 */
using System;
using ZalriLio.Oracle.Utils;


namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public readonly struct ObjectReference : IEquatable<ObjectReference>
    {
        /// <summary>
        /// A null type string throws, since GetObjectType calls ToUpper on it; an unrecognised name
        /// yields ObjectType.Unknown.
        /// </summary>
        public ObjectReference(string type, string schema, string name) : this(GetObjectType(type), schema, name)
        {
        }

        /// <summary>
        /// obj must be non-null, as its Schema and Name are read directly.
        /// </summary>
        public ObjectReference(ISchemaObject obj) : this(GetObjectType(obj), obj.Schema, obj.Name)
        {
        }

        public ObjectReference(ObjectType type, string schema, string name)
        {
            ObjectType = type;
            // A null schema is stored as an empty string, so a reference built with null equals
            // one built with the empty string, and interning lets repeated schema names share one
            // string instance. Name is kept as given and may be null.
            Schema = string.Intern(schema ?? string.Empty);
            Name = name;
        }

        #region Properties

        public ObjectType ObjectType { get; }

        public string Schema { get; }

        public string Name { get; }

        #endregion

        #region Equality members

        public bool Equals(ObjectReference reference)
        {
            // Comparison is case-sensitive and ordinal, so references that differ only in letter
            // case are unequal.
            return ObjectType == reference.ObjectType &&
                   Schema == reference.Schema &&
                   Name == reference.Name;
        }

        public override bool Equals(object obj)
        {
            if (obj is not ObjectReference reference)
            {
                return false;
            }

            return Equals(reference);
        }

        public static bool operator ==(ObjectReference r1, ObjectReference r2)
        {
            return r1.Equals(r2);
        }

        public static bool operator !=(ObjectReference r1, ObjectReference r2)
        {
            return !r1.Equals(r2);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = -1030903623;
                // Schema and Name are concatenated before hashing, and equal references always
                // give equal concatenations, which keeps the hash consistent with Equals.
                // unchecked lets the multiplications wrap on overflow instead of throwing.
                hash = hash * -1521134295 + (Schema + Name).GetHashCode();
                hash = hash * -1521134295 + ObjectType.GetHashCode();
                return hash;
            }
        }
        #endregion

        public override string ToString()
        {
            // The output is the type name, a colon, then the schema-qualified name built by
            // StringUtils.BuildFullyQualifiedName.
            return string.Format("{0}: {1}", ObjectType, StringUtils.BuildFullyQualifiedName(Schema, Name));
        }

        private static ObjectType GetObjectType(string value)
        {
            // Matching ignores case through ToUpper, so "table" and "Table" both give
            // ObjectType.Table.
            switch (value.ToUpper())
            {
                case "TABLE":
                    return ObjectType.Table;
                case "VIEW":
                    return ObjectType.View;
                case "CLUSTER":
                    return ObjectType.Cluster;
                case "INDEX":
                    return ObjectType.Index;
                case "INDEXTYPE":
                    return ObjectType.Indextype;
                case "OPERATOR":
                    return ObjectType.Operator;
                case "FUNCTION":
                    return ObjectType.Function;
                case "PROCEDURE":
                    return ObjectType.Procedure;
                case "PACKAGE":
                    return ObjectType.Package;
                case "PACKAGE BODY":
                    return ObjectType.PackageBody;
                case "TYPE":
                    return ObjectType.Type;
                // TYPE BODY maps to the same ObjectType as TYPE, so a type and its body with equal
                // schema and name produce equal references.
                case "TYPE BODY":
                    return ObjectType.Type;
                case "TRIGGER":
                    return ObjectType.Trigger;
                case "MATERIALIZED VIEW":
                    return ObjectType.MaterializedView;
                case "MATERIALIZED VIEW LOG":
                    return ObjectType.MaterializedViewLog;
                case "SEQUENCE":
                    return ObjectType.Sequence;
                case "SYNONYM":
                    return ObjectType.Synonym;
                case "PUBLIC SYNONYM":
                    return ObjectType.PublicSynonym;

                case "USEROBJECTPRIVILEGES":
                    return ObjectType.UserObjectPrivileges;
                case "USERSYSTEMPRIVILEGES":
                    return ObjectType.UserSystemPrivileges;
                case "USERROLEPRIVILEGES":
                    return ObjectType.UserRolePrivileges;
                case "USERPROGUNITPRIVILEGES":
                    return ObjectType.UserProgUnitPrivileges;
                case "STATIC DATA":
                    return ObjectType.StaticData;
                case "QUEUE TABLE":
                    return ObjectType.QueueTable;
                case "QUEUE":
                    return ObjectType.Queue;
                case "JOB":
                    return ObjectType.Job;
                case "SCHEDULE":
                    return ObjectType.Schedule;
                // Any other name, including an empty string, gives ObjectType.Unknown rather than
                // throwing.
                default:
                    return ObjectType.Unknown;
            }
        }

        private static ObjectType GetObjectType(ISchemaObject obj)
        {
            // Cases are tried from top to bottom, so an object implementing several of these
            // interfaces gets the first match, and reordering the cases can change the type
            // assigned.
            switch (obj)
            {
                case ITable:
                    return ObjectType.Table;
                case IIndex:
                    return ObjectType.Index;
                case IView:
                    return ObjectType.View;
                case ObjectModel.Interfaces.IMaterializedView:
                    return ObjectType.MaterializedView;
                case ObjectModel.Interfaces.IMaterializedViewLog:
                    return ObjectType.MaterializedViewLog;
                case IFunction:
                    return ObjectType.Function;
                case IProcedure:
                    return ObjectType.Procedure;
                case IType:
                    return ObjectType.Type;
                case IPackage:
                    return ObjectType.Package;
                case IPackageBody:
                    return ObjectType.PackageBody;
                case ITrigger:
                    return ObjectType.Trigger;
                case ISequence:
                    return ObjectType.Sequence;
                case ISynonym:
                    return ObjectType.Synonym;
                case IPublicSynonym:
                    return ObjectType.PublicSynonym;

                case IUserObjectPrivileges:
                    return ObjectType.UserObjectPrivileges;
                // The three privilege collection types differ only in their generic argument, so
                // each needs its own case.
                case IPrivCollection<ISystemPrivilege>:
                    return ObjectType.UserSystemPrivileges;
                case IPrivCollection<IRolePrivilege>:
                    return ObjectType.UserRolePrivileges;
                case IPrivCollection<IProgUnitPrivilege>:
                    return ObjectType.UserProgUnitPrivileges;
                case ObjectModel.Interfaces.ICluster:
                    return ObjectType.Cluster;
                case ObjectModel.Interfaces.IStaticData:
                    return ObjectType.StaticData;
                case IQueueTable:
                    return ObjectType.QueueTable;
                case ObjectModel.Interfaces.IQueue:
                    return ObjectType.Queue;
                case ObjectModel.Interfaces.IJob:
                    return ObjectType.Job;
                case ObjectModel.Interfaces.ISchedule:
                    return ObjectType.Schedule;
                // Objects that match none of the interfaces give ObjectType.Unknown.
                default:
                    return ObjectType.Unknown;
            }
        }
    }
}
