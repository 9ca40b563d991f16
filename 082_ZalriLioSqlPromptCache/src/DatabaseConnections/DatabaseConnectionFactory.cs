/*
 * Supplies connections to a named database on a server. GetConnectionString sets the catalog and
 * configured timeout with pooling on. GetConnectionWrapper builds a connection from the master
 * connection properties with the database replaced, opens it, and calls ChangeDatabase to that
 * database. Its wrapper's dispose action switches an open connection back to master before
 * disposing it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.DatabaseConnections
{
	internal class DatabaseConnectionFactory : IDatabaseConnectionFactory
	{
		readonly IMetadataCacheOptions _cacheOptions;
		readonly IServerCandidate _serverOwner;

		public DatabaseConnectionFactory(IMetadataCacheOptions cacheOptions, IServerCandidate serverOwner)
		{
			_cacheOptions = cacheOptions;
			_serverOwner = serverOwner;
		}

		public string GetConnectionString(string databaseName)
		{
			var connectionString = new SqlConnectionStringBuilder(_serverOwner.ConnectionString)
			{
				InitialCatalog = databaseName,
				ConnectTimeout = _cacheOptions.ConnectionTimeout,
				Pooling = true
			}.ToString();
			return connectionString;
		}

		public ISqlConnectionWrapper GetConnectionWrapper(string databaseName)
		{
			SqlConnection connection = null;
			try
			{
				var connectionProperties = new ConnectionProperties(_serverOwner.MasterConnectionProperties)
				{ Database = databaseName };
				// Uses a fixed timeout of 15 instead of the configured ConnectionTimeout.
				connection = _serverOwner.ConnectionCreator.CreateConnection(connectionProperties, connectionTimeout: 15);
				connection.Open();
				connection.ChangeDatabase(databaseName);
				return new SqlConnectionSource(connection, SwitchToMasterAndDispose);
			}
			catch (Exception)
			{
				// On any failure the partly set-up connection is disposed, errors from that are
				// ignored, and the original exception is rethrown.
				try
				{
					connection?.Dispose();
				}
				catch
				{
					// ignored
				}

				throw;
			}
		}

		/// <summary>
		/// The finally block makes Dispose run even if switching to master throws. A connection
		/// that is not open skips the switch.
		/// </summary>
		static void SwitchToMasterAndDispose(SqlConnection connection)
		{
			try
			{
				if (connection.State == ConnectionState.Open)
				{
					connection.ChangeDatabase("master");
				}
			}
			finally
			{
				connection.Dispose();
			}
		}
	}
}
