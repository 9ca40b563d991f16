/*
 * Gives a database object's schema and object name as two plain strings.
 */
namespace ZalriLio.DalbeBex.ASTParser.Interfaces
{
	public interface IDatabaseObject
	{
		string Schema { get; }
		string ObjectName { get; }
	}
}
