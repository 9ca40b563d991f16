/*
 * Answers questions about the database selected in the view: its connection, its id, its user, and
 * its bound or linked database. The current connection always comes from IView; the id comes from
 * that connection; the bound and linked details are looked up in IController. Each Try method
 * returns false with a null out value when any step finds nothing, and GetBoundDatabase turns that
 * case into an exception.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	class DatabaseViewController : IBoundDatabaseGetter, IDatabaseViewController, ILinkedDatabaseDetailsGetter, ICurrentDatabaseIdGetter
	{
		private readonly IController m_Controller;
		private readonly IView m_View;

		public DatabaseViewController(IController controller, IView view)
		{
			m_Controller = controller;
			m_View = view;
		}

		/// <summary>
		/// Gives up early when no database is selected or master is not available; a SqlException
		/// while reading ActiveUser also counts as failure instead of being passed on.
		/// </summary>
		public bool TryGetActiveUser(out string activeUser)
		{
			IDatabaseConnection databaseConnection;
			if (!TryGetCurrentDatabaseConnection(out databaseConnection))
			{
				activeUser = null;
				return false;
			}
			if (!databaseConnection.IsMasterAvailable)
			{
				activeUser = null;
				return false;
			}
			try
			{
				activeUser = databaseConnection.ActiveUser;
				return true;
			}
			catch (SqlException)
			{
				activeUser = null;
				return false;
			}
		}

		public bool TryGetCurrentDatabaseId(out DatabaseId databaseId)
		{
			databaseId = null;

			IDatabaseConnection databaseConnection;
			if (!TryGetCurrentDatabaseConnection(out databaseConnection))
				return false;

			databaseId = databaseConnection.DatabaseId;
			return true;
		}

		/// <summary>
		/// True only when some database is selected and its connection equals the given one; with
		/// nothing selected the result is false.
		/// </summary>
		public bool DatabaseIsSelected(IDatabaseConnection databaseConnection)
		{
			IDatabaseConnection connection;
			return TryGetCurrentDatabaseConnection(out connection) && connection.Equals(databaseConnection);
		}

		public bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection)
		{
			return m_View.TryGetCurrentDatabaseConnection(out databaseConnection);
		}

		/// <summary>
		/// Two steps: the selected connection's id, then the controller's linked-database lookup
		/// for that id. A failure at either step returns false.
		/// </summary>
		public bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase)
		{
			DatabaseId databaseId;
			if (!TryGetCurrentDatabaseId(out databaseId))
			{
				linkedDatabase = null;
				return false;
			}
			return TryGetLinkedDatabase(databaseId, out linkedDatabase);
		}

		public bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase)
		{
			return m_Controller.TryGetLinkedDatabase(databaseId, out linkedDatabase);
		}

		/// <summary>
		/// The controller maps the selected connection to its bound database, so a selected but
		/// unbound database also gives false.
		/// </summary>
		public bool TryGetCurrentBoundDatabase(out IBoundDatabase boundDatabase)
		{
			IDatabaseConnection databaseConnection;
			if (!TryGetCurrentDatabaseConnection(out databaseConnection))
			{
				boundDatabase = null;
				return false;
			}

			return m_Controller.TryGetBoundDatabase(databaseConnection, out boundDatabase);
		}

		/// <summary>
		/// For callers that require a bound database; throws InvalidOperationException when none is
		/// selected or bound.
		/// </summary>
		public IBoundDatabase GetBoundDatabase()
		{
			IBoundDatabase boundDatabase;
			if (!TryGetCurrentBoundDatabase(out boundDatabase))
			{
				throw new InvalidOperationException("We couldn't get a bound database.");
			}
			return boundDatabase;
		}
	}
}
