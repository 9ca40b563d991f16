internal class CatalogCodeTables
{
	/// <summary>
	/// These are static, so a single set of tables is shared by every caller in the process.
	/// </summary>
	internal static System.Collections.Hashtable ObjectTable;
	internal static System.Collections.Hashtable ColumnTable;
	internal static System.Collections.Hashtable IndexTable;
	internal static System.Collections.Hashtable ViewTable;
	internal static System.Collections.Hashtable RoleTable;
	internal static System.Collections.Hashtable SchemaTable;
	internal static System.Collections.Hashtable ProcedureTable;
}
