using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	#region ISqlObjectReceiver
	/// <summary>
	/// Interface used as a call-back to allow callers to get partially constructed syntax 
	/// bits whilst the ast is being parsed
	/// </summary>
	public interface ISqlObjectReceiver
	{
		#region prototypes
		#region MatchedSqlObject
		/// <summary>
		/// The part count comes in separately from objectName, so take it from numParts rather than
		/// from the array length.
		/// </summary>
		void MatchedSqlObject(string[] objectName, int numParts);

		#endregion
		#region MatchedNoStoreSqlObject
		void MatchedNoStoreSqlObject(string[] objectName, int numParts);
		#endregion
		#endregion
	}
	#endregion
}
