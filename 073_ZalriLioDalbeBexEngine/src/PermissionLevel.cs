/*
 * Value type that names an object-level permission by its SQL text and offers predefined levels.
 * Equality and hashing ignore case, and EXEC is folded into EXECUTE.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    public struct PermissionLevel
    {
        public string ActionString { get; }

        /// <summary>
        /// None is the default struct, so its ActionString is null.
        /// </summary>
        public static PermissionLevel None => new PermissionLevel();

        public static PermissionLevel Update { get; } = new PermissionLevel("UPDATE");

        public static PermissionLevel Insert { get; } = new PermissionLevel("INSERT");

        public static PermissionLevel Delete { get; } = new PermissionLevel("DELETE");

        public static PermissionLevel Select { get; } = new PermissionLevel("SELECT");

        public static PermissionLevel Execute { get; } = new PermissionLevel("EXECUTE");

        public static PermissionLevel References { get; } = new PermissionLevel("REFERENCES");

        public static PermissionLevel Impersonate { get; } = new PermissionLevel("IMPERSONATE");

        public PermissionLevel(string actionString)
        {
            // Only the check is upper-cased: exec in any case becomes EXECUTE, while other text is
            // kept as given. So select stays select but still equals Select. A null actionString
            // throws NullReferenceException here.
            var upper = actionString.ToUpperInvariant();
            ActionString = upper == "EXEC" ? "EXECUTE" : actionString;
        }

        public bool Equals(PermissionLevel other)
        {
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
            return (obj is PermissionLevel) && Equals((PermissionLevel)obj);
        }

        public override int GetHashCode()
        {
            // None holds null text and hashes to 0. Other values use the case-insensitive hash, so
            // equal levels get the same hash.
            if (ActionString == null)
                return 0;
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ActionString);
        }

        public static bool operator ==(PermissionLevel left, PermissionLevel right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(PermissionLevel left, PermissionLevel right)
        {
            return !left.Equals(right);
        }
    }
}
