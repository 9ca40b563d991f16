using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	#region ISqlColumnReceiver
	/// <summary>
	/// Interface used as a call-back to allow callers to specifically get columns
	/// </summary>
	public interface	ISqlColumnReceiver
		: ISqlObjectReceiver
	{
		#region prototypes
		#region MatchedSqlColumn
		/// <summary>
		/// Uses the same name and part-count convention as the object callbacks, which implementers
		/// also receive through the base interface.
		/// </summary>
		void MatchedSqlColumn(string[] columnName, int numParts);
		#endregion
		#endregion
	}
	#endregion
}
