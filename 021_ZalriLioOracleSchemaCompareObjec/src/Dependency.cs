using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// One object depending on another: Referencing needs Referenced to exist first. Two
    /// dependencies between the same objects are equal.
    /// </summary>
    public sealed class Dependency : IEquatable<Dependency>
    {
        public Dependency(ObjectReference referencing, ObjectReference referenced)
        {
            Referencing = referencing;
            Referenced = referenced;
        }

        public ObjectReference Referencing { get; }
        public ObjectReference Referenced { get; }

        public bool Equals(Dependency other)
        {
            return other != null && Equals(Referencing, other.Referencing) && Equals(Referenced, other.Referenced);
        }

        public override bool Equals(object obj) => Equals(obj as Dependency);

        public override int GetHashCode()
        {
            unchecked
            {
                return (Referencing.GetHashCode() * 397) ^ Referenced.GetHashCode();
            }
        }

        public override string ToString() => Referencing + " -> " + Referenced;
    }
}
