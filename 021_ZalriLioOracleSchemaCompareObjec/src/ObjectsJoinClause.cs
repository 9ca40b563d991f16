/*
 * Two-part join key built from the first two entries of a row, used by most readers here to match
 * join rows to base rows.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    internal struct ObjectsJoinClause : IEquatable<ObjectsJoinClause>
    {
        public const int ROW_ACCESS_NUMBER = 2;

        /// <summary>
        /// Both entries are cast to string, so null passes through while DBNull or any other type
        /// throws InvalidCastException.
        /// </summary>
        public static ObjectsJoinClause GetJoinClause(object[] data)
        {
            return new ObjectsJoinClause((string)data[0], (string)data[1]);
        }

        private readonly string m_Owner;
        private readonly string m_Object;

        private ObjectsJoinClause(string owner, string obj)
        {
            m_Owner = owner;
            m_Object = obj;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of both parts; the hash XORs the two field hashes.
        /// </summary>
        public bool Equals(ObjectsJoinClause other)
        {
            return m_Owner == other.m_Owner && m_Object == other.m_Object;
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectsJoinClause && Equals((ObjectsJoinClause)obj);
        }

        public override int GetHashCode()
        {
            return m_Owner.GetHashCode() ^ m_Object.GetHashCode();
        }

        public override string ToString()
        {
            return m_Owner + "." + m_Object;
        }
    }
}
