namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	/// <summary>
	/// The project's table and column mappings as the project configuration controller holds them.
	/// Its editors are handed the mappings they edit (ITableMapping), so no caller reads a member
	/// of this one.
	/// </summary>
	public interface ISchemaMapping
	{
	}
}
