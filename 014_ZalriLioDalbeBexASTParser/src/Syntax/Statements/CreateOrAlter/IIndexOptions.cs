/*
 * Exposes index option flags, fill factor, max degree of parallelism, and the indexed object's
 * name.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region IIndexOptions
	public interface IIndexOptions
	{
		IndexOptions Options { get; }
		int FillFactor { get; }
		int MaxDop { get; }
		Name IndexObject { get; }
	}
	#endregion
}
