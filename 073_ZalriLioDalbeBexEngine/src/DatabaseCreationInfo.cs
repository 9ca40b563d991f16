using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// What DatabaseCreation.CreateDatabase creates: the database name, its collation (none for the
	/// server's default) and its files.
	/// </summary>
	public class DatabaseCreationInfo
	{
		public string Name { get; set; }
		public string Collation { get; set; }
		public List<DatabaseFile> DatabaseFiles { get; set; }
	}
}
