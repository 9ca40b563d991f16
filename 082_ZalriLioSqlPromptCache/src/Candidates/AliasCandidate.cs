/*
 * Holds a database object under a name passed to the base class, and always reports its kind as
 * Alias.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	public class AliasCandidate : CandidateBase, IAliasCandidate
	{
		private IDbObject _aliasFor;

		public AliasCandidate(
		  string name, IDbObject dbObject) : base(name)
		{
			// Stored as passed, with no null check, so AliasFor can return null.
			_aliasFor = dbObject;
		}

		public override SqlPromptObjectType ObjectType
		{
			get
			{
				return SqlPromptObjectType.Alias;
			}
		}

		public IDbObject AliasFor
		{
			get
			{
				return _aliasFor;
			}
		}
	}
}
