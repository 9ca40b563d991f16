/*
 * Five-part SQL name (server, database, schema, object, column) in which any part may be null.
 * Parts are read by name or by index 0 to 4, and are changed only through the indexer. Equality
 * and hashing cover all five parts with case-sensitive ordinal string comparison. Setting a part
 * through the indexer changes the hash, so an instance should not be altered while it is a key in
 * a hash-based collection.
 */
using System;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata
{
    public class QualifiedIdentifier : IEquatable<QualifiedIdentifier>
    {
        [DoNotCapture]
        private string m_Server;
        [DoNotCapture]
        private string m_Database;
        private string m_Schema;
        private string m_DbObject;
        private string m_Column;

        /// <summary>
        /// Constructor for a 5-item QualifiedIdentifier
        /// </summary>
        [DoNotCaptureVariables]
        public QualifiedIdentifier(string server = null, string database = null, string schema = null, string dbObject = null, string column = null)
        {
            m_Server = server;
            m_Database = database;
            m_Schema = schema;
            m_DbObject = dbObject;
            m_Column = column;
        }

        public string this[int i]
        {
            get
            {
                // Index order follows the constructor: 0 server, 1 database, 2 schema, 3 object, 4
                // column. Any other index throws ArgumentException in both the getter and the
                // setter.
                switch (i)
                {
                    case 0:
                        return m_Server;
                    case 1:
                        return m_Database;
                    case 2:
                        return m_Schema;
                    case 3:
                        return m_DbObject;
                    case 4:
                        return m_Column;
                    default:
                        throw new ArgumentException("index");
                }
            }
            // The setter is the only way to change a part after construction.
            set
            {
                switch (i)
                {
                    case 0:
                        m_Server = value;
                        break;
                    case 1:
                        m_Database = value;
                        break;
                    case 2:
                        m_Schema = value;
                        break;
                    case 3:
                        m_DbObject = value;
                        break;
                    case 4:
                        m_Column = value;
                        break;
                    default:
                        throw new ArgumentException("index");
                }
            }
        }

        public string Server
        {
            [DoNotCaptureVariables]
            get { return m_Server; }
        }

        public string Database
        {
            [DoNotCaptureVariables]
            get { return m_Database; }
        }

        public string Schema
        {
            get { return m_Schema; }
        }

        public string DbObject
        {
            get { return m_DbObject; }
        }

        public string Column
        {
            get { return m_Column; }
        }

        /// <summary>
        /// Prints out a 5-item QualifiedIdentifier
        /// NUnit version 2.5 (don't know about later versions) uses ToString for its failure messages
        /// therefore this has to produce a representation that is unique per test case if several
        /// test cases pass in QualifiedIdentifiers when the NUnit TestCaseSource approach is used.
        /// </summary>
        [DoNotCaptureVariables]
        public override string ToString()
        {
            // Null parts print as empty, so the constructor example above gives " [,,dbo,T,]",
            // leading space included.
            return string.Format(" [{0},{1},{2},{3},{4}]", Server, Database, Schema, DbObject, Column);
        }

        #region Generated Equality Methods

        public bool Equals(QualifiedIdentifier other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // String.Equals compares ordinally and case-sensitively; two null parts match, but
            // null and empty do not.
            return String.Equals(m_Server, other.m_Server) && String.Equals(m_Database, other.m_Database) && String.Equals(m_Schema, other.m_Schema) && String.Equals(m_DbObject, other.m_DbObject) && String.Equals(m_Column, other.m_Column);
        }

        override public bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires an exact type match, so a derived instance never equals a base instance
            // through this overload.
            if (obj.GetType() != GetType())
                return false;
            return Equals((QualifiedIdentifier)obj);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiplication by 397 wrap instead of throwing in checked builds.
            // A null part adds 0, and earlier parts are multiplied more times, so the order of the
            // parts affects the hash.
            unchecked
            {
                int hashCode = (m_Server != null ? m_Server.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (m_Database != null ? m_Database.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (m_Schema != null ? m_Schema.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (m_DbObject != null ? m_DbObject.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (m_Column != null ? m_Column.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion

    }
}
