using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.Engine
{
	/// <summary>
	/// This delegate allows the class to be passed a password management client (PasswordManager)
	/// to interact with in regards to requesting passwords from the user.  This separation allows
	/// the class to be shared between the GUI and command line versions.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void PasswordsRequiredDelegate(object sender, PasswordsRequiredEventArgs e);

	/// <summary>
	/// EventArgs class for the PasswordsRequired event.  This interface strips out complexity of the underlying editing
	/// class and simplifies to a single PasswordsNeeded property so only live database source objects can be modified
	/// </summary>
	public class PasswordsRequiredEventArgs : System.EventArgs
	{
		public PasswordsRequiredEventArgs(IList<LiveDatabaseSource> passwordsNeeded)
		{
			PasswordsNeeded = passwordsNeeded;
		}

		public IList<LiveDatabaseSource> PasswordsNeeded { get; }
	}

	/// <summary>
	/// Password checks for live database sources
	/// </summary>
	public static class LiveDatabaseSourceExtensions
	{
		/// <summary>
		/// Examines database source to determine whether it is complete and can connect without user intervention in case password is not stored properly
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static bool PasswordIsMissing(this LiveDatabaseSource source)
		{
			// True only for SQL authentication with no saved password and an empty password; a
			// non-empty unsaved password counts as present.
			return !source.IntegratedSecurity && !source.SavePassword && string.IsNullOrEmpty(source.Password);
		}

		/// <summary>
		/// Checks whether the source uses SQL authentication without a saved password
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static bool PasswordIsUnsaved(this LiveDatabaseSource source)
		{
			return !source.IntegratedSecurity && !source.SavePassword;
		}
	}

	/// <summary>
	/// This class takes a list of database sources and will prompt for the unsaved passwords.
	/// </summary>
	public class PasswordManager
	{
		/// <summary>
		/// The PasswordsRequired event is fired whenever this object does not have enough information to connect to a 
		/// database defined by a LiveDatabaseSource. The sources needing passwords are passed in the event arguments.
		/// </summary>
		public event PasswordsRequiredDelegate PasswordsRequired;
		
		/// <summary>
		/// Groups sources that are not integrated security by server and user name, ignoring case,
		/// so the user is asked once per login. The first item of each group acts as its
		/// representative.
		/// </summary>
		internal static IList<IList<LiveDatabaseSource>> GetUniqueLiveDatabaseSources(IList<LiveDatabaseSource> ldsList)
		{
			IList<IList<LiveDatabaseSource>> ldsListList = new List<IList<LiveDatabaseSource>>();

			foreach (LiveDatabaseSource lds in ldsList) {
				if (!lds.IntegratedSecurity) {
					bool lcFound = false;
					foreach (IList<LiveDatabaseSource> o in ldsListList) {
						// A group always has at least one item, so o[0] is valid.
						if (LiveDataSourcesMatch(lds, o[0])) {
							lcFound = true;
							o.Add(lds);
							break;
						}
					}
					if (!lcFound) {
						ldsListList.Add(new List<LiveDatabaseSource>(new LiveDatabaseSource[] { lds }));
					}
				}
			}
			return ldsListList;
		}

		/// <summary>
		/// Update all live database sources in each grouping with the database name, user name and password once they have been determined
		/// </summary>
		/// <param name="ldsListList"></param>
		[DoNotCaptureVariables]
		internal static void UpdatePasswords(IList<IList<LiveDatabaseSource>> ldsListList)
		{
			foreach (var lsdList in ldsListList) {
				// Copies from the first item of each group, so only that item needs its details
				// filled in. Single-item groups are left unchanged.
				LiveDatabaseSource lsdMaster = lsdList[0];
				for (int i = 1; i < lsdList.Count; i++)
				{
					lsdList[i].ServerName = lsdMaster.ServerName;
					lsdList[i].DatabaseName = lsdMaster.DatabaseName;
					lsdList[i].AuthenticationType = lsdMaster.AuthenticationType;
					lsdList[i].UserName = lsdMaster.UserName;
					lsdList[i].Password = lsdMaster.Password;
				}
			}
		}

		/// <summary>
		/// Fire the PasswordsRequired event - give service subscribers a chance to handle it
		/// </summary>
		/// <param name="list"></param>
		[DoNotCaptureVariables]
		internal void GetPasswords(IList<LiveDatabaseSource> list)
		{
			// With no subscriber nothing is prompted and the sources keep their missing passwords.
			if (PasswordsRequired != null) {
				PasswordsRequired(this, new PasswordsRequiredEventArgs(list));
			}
		}

		/// <summary>
		/// Determine logical equality between two live data sources
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		[DoNotCaptureVariables]
		private static bool LiveDataSourcesMatch(LiveDatabaseSource a, LiveDatabaseSource b)
		{
			// Database name is not compared, so sources for different databases on the same server
			// and login share one password.
			return string.Compare(a.ServerName, b.ServerName, System.StringComparison.InvariantCultureIgnoreCase) == 0 &&
				string.Compare(a.UserName, b.UserName, System.StringComparison.InvariantCultureIgnoreCase) == 0;
		}
	}
}
