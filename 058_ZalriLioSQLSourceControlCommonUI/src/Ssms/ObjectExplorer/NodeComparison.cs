/*
 * Static helpers that decide whether two Object Explorer selections point at the same server or
 * the same database. Two nulls count as a match. A single null, or a NoSelectedNode on either
 * side, never matches.
 */
using System;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    internal static class NodeComparison
    {
        /// <summary>
        /// Note that some instance names may have the form "INST1,PORT20" in which case the comparison will fail. 
        /// (comparison happens on the data source part of the connection string)
        ///  </summary>
        public static bool AreOnSameServer(ISocObjectExplorerNode selectionA, ISocObjectExplorerNode selectionB)
        {
            if (selectionA == null && selectionB == null)
            {
                return true;
            }

            if (selectionA != null && selectionB != null)
            {
                // This check must come before reading DatabaseConnection, because NoSelectedNode's
                // getter throws NotSupportedException.
                if ((selectionA is NoSelectedNode == false) && (selectionB is NoSelectedNode == false))
                {
                    var connA = new SqlConnectionStringBuilder(selectionA.DatabaseConnection.ConnectionString);
                    var connB = new SqlConnectionStringBuilder(selectionB.DatabaseConnection.ConnectionString);

                    // Only the Data Source values are compared, ignoring case. For example,
                    // "SQL01\Inst" and "sql01\INST" match, and the database name plays no part.
                    return String.Equals(connA.DataSource, connB.DataSource, StringComparison.InvariantCultureIgnoreCase);
                }
            }

            return false;
        }

        public static bool AreInSameDatabase(ISocObjectExplorerNode selectionA, ISocObjectExplorerNode selectionB)
        {            
            if (selectionA == null && selectionB == null)
            {
                return true;
            }

            if (selectionA != null && selectionB != null)
            {
                if ((selectionA is NoSelectedNode == false) && (selectionB is NoSelectedNode == false))
                {
                    // A server node and a database node never count as the same database, even
                    // when their connections are equal.
                    if (selectionA.IsDatabaseNode != selectionB.IsDatabaseNode)
                    {
                        return false;
                    }
                    var connA = selectionA.DatabaseConnection;
                    var connB = selectionB.DatabaseConnection;

                    // The result depends entirely on the connection type's own Equals.
                    return connA.Equals(connB);
                }
            }
            return false;
        }
    }
}
