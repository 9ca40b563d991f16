using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// Names one object of a database: its name, its owner (schema) and its type.
    /// Two ids are equal when all three match exactly.
    /// </summary>
    public sealed class DatabaseObjectId : IEquatable<DatabaseObjectId>
    {
        public DatabaseObjectId(string name, string owner, ObjectType objectType)
        {
            Name = name;
            Owner = owner;
            ObjectType = objectType;
        }

        public string Name { get; }

        public string Owner { get; }

        public ObjectType ObjectType { get; }

        public bool Equals(DatabaseObjectId other) =>
            other != null && ObjectType == other.ObjectType
            && string.Equals(Name, other.Name, StringComparison.Ordinal)
            && string.Equals(Owner, other.Owner, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as DatabaseObjectId);

        public override int GetHashCode() =>
            ((Name ?? string.Empty).GetHashCode() * 397 ^ (Owner ?? string.Empty).GetHashCode()) * 397 ^ (int)ObjectType;

        public override string ToString() => Owner + "." + Name;
    }
}
