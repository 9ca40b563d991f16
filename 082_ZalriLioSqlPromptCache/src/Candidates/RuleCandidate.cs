/*
 * Rule candidate owned by a schema that provides its creation script on demand. The script is
 * fetched by object id from the schema's database and stored in the shared script cache, with only
 * the cache id kept here.
 */
using System;
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class RuleCandidate : QualifiableCandidateBase, IRuleCandidate
	{
		private readonly int _id;
		private readonly ISchemaCandidate _owner;
		private uint _cachedCreationScriptId;
		private readonly object _scriptLockObject = new object();

		public RuleCandidate(int id, string name, ISchemaCandidate owner)
			: base(name)
		{
			_id = id;
			_owner = owner;
		}

		public string GetCreateScript(ICreationScriptCache scriptCache)
		{
			// Locked so that concurrent callers do not both fetch the script and add it to the
			// cache twice.
			lock (_scriptLockObject)
			{
				var script = scriptCache.GetCachedScript(_cachedCreationScriptId);

				// A missing script is fetched from the schema's owner, which must be a database;
				// otherwise the empty or null cached value is returned unchanged.
				if (String.IsNullOrEmpty(script) && Owner.Owner != null)
				{
					var dbOwner = Owner.Owner as IDatabaseCandidate;
					if (dbOwner != null)
					{
						script = dbOwner.GetScript(_id);
						_cachedCreationScriptId = scriptCache.AddScript(script);
					}
				}
				return script;
			}
		}

		public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Rule;

		public override IDbObject Owner => _owner;

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("RuleNormal");
		}
	}
}
