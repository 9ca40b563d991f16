/*
 * Supplies connections to a named database on an Azure server. GetConnectionString rewrites the
 * server's connection string with that catalog, the configured timeout and pooling off.
 * GetConnectionWrapper opens a new connection from the server's master connection properties with
 * the database swapped in, and wraps it so that disposing the wrapper disposes the connection.
 */
using System;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.DatabaseConnections
{
	internal class AzureConnectionFactory : IDatabaseConnectionFactory
	{
		readonly IMetadataCacheOptions _cacheOptions;
		readonly IServerCandidate _serverOwner;

		public AzureConnectionFactory(IMetadataCacheOptions cacheOptions, IServerCandidate serverOwner)
		{
			_cacheOptions = cacheOptions;
			_serverOwner = serverOwner;
		}

		public string GetConnectionString(string databaseName)
		{
			var connectionString = new SqlConnectionStringBuilder(_serverOwner.ConnectionString)
			{
				ConnectTimeout = _cacheOptions.ConnectionTimeout,
				InitialCatalog = databaseName,
				Pooling = false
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
				// Uses a fixed timeout of 15 here rather than the configured ConnectionTimeout
				// used in GetConnectionString.
				connection = _serverOwner.ConnectionCreator.CreateConnection(connectionProperties, connectionTimeout: 15);
				connection.Open();
				return new SqlConnectionSource(connection, conn => conn.Dispose());
			}
			catch (Exception)
			{
				// A connection that was created but failed to open is disposed, any disposal error
				// is ignored, and the original exception is rethrown.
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
	}
}
