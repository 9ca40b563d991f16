/*
 * Fills a database-picker control with connection settings and supplies its server and database
 * lists. ResetConnection and SetConnection both pass through SetConnectionDetails. That method
 * calls the base Init with the server and database, then fills the user name and password boxes
 * and ticks one authentication option. The two overrides list servers from instance discovery and
 * list databases using the server and credentials the base currently holds.
 */
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLTools.UI.MyComparisonProjects.Util;

namespace DependencyTracker.Core
{
	internal class DatabaseConnectionControl : SelectDatabaseControlBase
	{
		public void ResetConnection()
		{
			this.SetConnectionDetails("", "", "", "", true);
		}

		[DoNotCaptureVariables]
		public void SetConnection(string server, string userName, string password, bool integratedSecurity)
		{
			this.SetConnectionDetails(server, "", userName, password, integratedSecurity);
		}

		[DoNotCaptureVariables]
		public void SetConnectionDetails(string server, string database, string userName, string password, bool integratedSecurity)
		{
			// An empty server is replaced by "(local)" and integrated security is forced on,
			// through one recursive call. For example, ResetConnection's ("", "", "", "", true)
			// becomes ("(local)", "", "", "", true).
			if (server.Length == 0)
			{
				this.SetConnectionDetails("(local)", database, userName, password, true);
				return;
			}
			// The password and user name are still written when integrated security is chosen, so
			// switching to SQL authentication later keeps them.
			this.Init(server, database);
			this.txtPassword1.Text = password;
			this.txtUserName1.Text = userName;
			if (integratedSecurity)
			{
				this.optWindowsAuthentication1.Checked = true;
				return;
			}
			this.optSQLAuthentication1.Checked = true;
		}

		public override string[] GetServerNames(bool refresh)
		{
			string[] result = new string[]
			{
				"(local)"
			};
			// If instance discovery throws, the single "(local)" entry prepared above is returned,
			// so the server list is never left empty.
			try
			{
				result = SQLServerInstances.GetAvailable(refresh);
			}
			catch
			{
			}
			return result;
		}

		[DoNotCaptureVariables]
		public override string[] GetDatabaseNames(bool refresh)
		{
			// Reads the server and credentials from the base control at call time, so
			// SetConnectionDetails has to have run first for the list to match the form.
			return SQLServer.GetDatabases(base.ServerName, base.UseIntegratedSecurity, base.UserName, base.Password, refresh);
		}
	}
}
