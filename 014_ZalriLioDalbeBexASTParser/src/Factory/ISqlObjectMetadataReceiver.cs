/*
 * Interface with three callbacks that receive an SQL object type, a create match, and an object
 * name given as string parts plus a part count.
 */
#pragma warning disable 1591 // xmldoc warnings are not swallowed

using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	public interface ISqlObjectMetadataReceiver
	{
		void MatchSqlType( SqlObjectType objectType );
		void MatchCreate();
		void MatchName( string[] objectName, int numParts );
	}
}
