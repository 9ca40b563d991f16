/*
 * Tells where an object is placed: by filegroup, or by partition scheme together with its
 * partitioning column.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region IPartitionable
	public interface IPartitionable
	{
		CreateTableOn CreateWhere { get; }
		string Filegroup { get; }
		string PartitionSchemeName { get; }
		string PartitionColumnName { get; }
	}
	#endregion
}
