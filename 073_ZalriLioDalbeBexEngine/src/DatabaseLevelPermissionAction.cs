/*
 * Value type that names a database-level permission by its SQL text and offers a set of predefined
 * actions. Equality, hashing and the == and != operators all compare that text ordinally, ignoring
 * case.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    public struct DatabaseLevelPermissionAction
    {
        public string ActionString { get; }

        public bool Equals(DatabaseLevelPermissionAction other)
        {
            // The comparison ignores case, so new DatabaseLevelPermissionAction("connect") equals
            // Connect. Two None values, both holding null text, are also equal.
            return string.Equals(ActionString, other.ActionString, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return ActionString;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Only a boxed DatabaseLevelPermissionAction can be equal; an object of any other type
            // gives false.
            return (obj is DatabaseLevelPermissionAction) && Equals((DatabaseLevelPermissionAction)obj);
        }

        public override int GetHashCode()
        {
            // Null text, as in None or default(DatabaseLevelPermissionAction), hashes to 0. Other
            // text uses the case-insensitive hash, which keeps hashing consistent with Equals.
            if (ActionString == null)
                return 0;
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ActionString);
        }

        /// <summary>
        /// None is the default struct, so its ActionString and ToString are null.
        /// </summary>
        public static DatabaseLevelPermissionAction None => new DatabaseLevelPermissionAction();

        /// <summary>
        /// Connect builds a new value on each read, while the members below are created once. All
        /// of them compare by text, so this makes no difference to equality.
        /// </summary>
        public static DatabaseLevelPermissionAction Connect => new DatabaseLevelPermissionAction("CONNECT");

        public static DatabaseLevelPermissionAction ViewAnyColumnMasterKeyDefinition { get; } = new DatabaseLevelPermissionAction("VIEW ANY COLUMN MASTER KEY DEFINITION");

        public static DatabaseLevelPermissionAction ViewAnyColumnEncryptionKeyDefinition { get; } = new DatabaseLevelPermissionAction("VIEW ANY COLUMN ENCRYPTION KEY DEFINITION");

        public static DatabaseLevelPermissionAction BackupDatabase { get; } = new DatabaseLevelPermissionAction("BACKUP DATABASE");

        public static DatabaseLevelPermissionAction BackupLog { get; } = new DatabaseLevelPermissionAction("BACKUP LOG");

        public static DatabaseLevelPermissionAction CreateDefault { get; } = new DatabaseLevelPermissionAction("CREATE DEFAULT");

        public static DatabaseLevelPermissionAction CreateFunction { get; } = new DatabaseLevelPermissionAction("CREATE FUNCTION");

        public static DatabaseLevelPermissionAction CreateProcedure { get; } = new DatabaseLevelPermissionAction("CREATE PROCEDURE");

        public static DatabaseLevelPermissionAction CreateRule { get; } = new DatabaseLevelPermissionAction("CREATE RULE");

        public static DatabaseLevelPermissionAction CreateTable { get; } = new DatabaseLevelPermissionAction("CREATE TABLE");

        public static DatabaseLevelPermissionAction CreateView { get; } = new DatabaseLevelPermissionAction("CREATE VIEW");

        public DatabaseLevelPermissionAction(string actionString)
        {
            ActionString = actionString;
        }

        public static bool operator ==(DatabaseLevelPermissionAction left, DatabaseLevelPermissionAction right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DatabaseLevelPermissionAction left, DatabaseLevelPermissionAction right)
        {
            return !left.Equals(right);
        }
    }
}
