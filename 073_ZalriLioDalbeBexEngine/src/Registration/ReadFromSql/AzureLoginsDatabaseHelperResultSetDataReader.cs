/*
 * Wraps a user result set so that a request for the loginname column is answered from a
 * sid-to-name table built from a second, logins result set; all other columns pass through to the
 * base reader.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    class AzureLoginsDatabaseHelperResultSetDataReader : DatabaseHelperResultSetDataReader
    {
        private readonly IDictionary<byte[], string> m_UserToLoginNameLookup;

        public AzureLoginsDatabaseHelperResultSetDataReader(IDbCommand command, IDataReader userReader, IDataReader loginsReader) : base(command, userReader)
        {
            // The comparer is supplied because byte[] keys otherwise compare by reference, and the
            // sid arrays read later are separate instances.
            m_UserToLoginNameLookup = new Dictionary<byte[], string>(new ByteArrayComparer());
            while (loginsReader.Read())
            {
                // Rows whose sid is not a byte array, such as DBNull, are skipped; a repeated sid
                // keeps the last name read.
                if (loginsReader["sid"] is byte[])
                {
                    m_UserToLoginNameLookup[loginsReader["sid"] as byte[]] = loginsReader["name"] as string;
                }
            }
            // The logins reader is drained and closed here, so only the user reader stays open
            // with the base class.
            loginsReader.Close();
        }

        public override object GetValue(string name)
        {
            // Only loginname on a row with a byte[] sid is intercepted; a sid with no matching
            // login yields DBNull rather than an exception.
            if (name != "loginname" || !(m_Reader["sid"] is byte[]))
            {
                return base.GetValue(name);
            }

            var sid = m_Reader["sid"] as byte[];
            if (m_UserToLoginNameLookup.ContainsKey(sid))
            {
                return m_UserToLoginNameLookup[sid];
            }

            return DBNull.Value;
        }
    }
}
