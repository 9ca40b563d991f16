using System;
using System.Data.SqlClient;

using DevExpress.XtraTreeList.Nodes;
using ZalriLio.Shared.SQL.Server;


namespace DatabaseConnection
{
	/// <summary>
	/// A database shown in the connection tree.
	/// </summary>
	internal class ConnectionNode : ConnectionSettings
	{
        public bool Connected = false;
		public TreeListNode treeNode = null;

        /// <summary>
        /// Default constructor for a DatabaseNode
        /// </summary>
		public ConnectionNode(string name)
		{
			this.Name = name;
		}

        #region Data Operation Methods

        /// <summary>
        /// Try to open a connection with the login held by the given node; return null on error, and populate LastError with the error message
        /// </summary>
        [ZalriLio.Util.DoNotCaptureVariables]
        public SqlConnection TryOpenConnection(TreeListNode loginNode, string serverName, string databaseName)
		{
			SqlConnection sqlConnection = null;
			try 
			{
				ConnectionSettings loginInformation = loginNode.GetValue(0) as ConnectionSettings;

				// With integrated security the user name is sent as null, which asks for the
				// Windows login. The login node's setting (the server's or the database's own)
				// keeps the user name in Password and the password in UserName (EditProjectForm).
				sqlConnection = new SqlConnection(SQLServer.GetConnectionString(serverName, databaseName, (loginInformation.UseIntegratedSecurity) ? null : loginInformation.Password, loginInformation.UserName, -1));
                sqlConnection.Open();
            }
			catch (Exception e)
			{
                //Connection must have failed, dispose it if necessary
				LastError = e.Message;
				if (sqlConnection != null)								
				{
					sqlConnection.Dispose();
					sqlConnection = null;
				}
			}
			return sqlConnection;
		}

		[ZalriLio.Util.DoNotCaptureVariables]
		public bool TestConnection()
		{
			// Obtain the parent node (server)
			TreeListNode node = this.treeNode.ParentNode;

			// The server name is saved as the Name of the parent (server) node
			string server = (node.GetValue(0) as ServerConnector).Name;

			// The database name is saved as the Name of the current database node
			string database = this.Name;

			// Try the login of the database node
			SqlConnection sqlConnection = this.TryOpenConnection(this.treeNode, server, database);

			// If the individual database node failed to open, try the parent's login
			if(sqlConnection == null)             
                sqlConnection = this.TryOpenConnection(node, server, database);

            if(sqlConnection == null)		
                return false;
			// The connection is opened only to test it, so it is disposed at once.
			sqlConnection.Dispose();
			return true;
		}

        #endregion
    }
}
