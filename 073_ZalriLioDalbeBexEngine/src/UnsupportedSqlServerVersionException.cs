/*
 * Engine exception whose only constructor sets a fixed message rejecting SQL Server 2000 and
 * earlier databases.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    [Serializable]
    public class UnsupportedSqlServerVersionException : DalbeBexException
    {
        public UnsupportedSqlServerVersionException()
            : base("SQL Server 2000 databases and earlier are not supported.")
        {
        }
    }
}
