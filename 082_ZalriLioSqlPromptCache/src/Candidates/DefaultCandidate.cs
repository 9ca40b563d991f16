/*
 * Represents a default object owned by a schema. Its create script is fetched by object id from
 * the schema's database the first time it is requested. The script text lives in a shared
 * creation-script cache, and the candidate keeps only the id that the cache handed back.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    // Default Candidate

    internal class DefaultCandidate : QualifiableCandidateBase, IDefaultCandidate, ICandidateWithCreateScript
    {
        private readonly int _id;
        private readonly ISchemaCandidate _owner;
        /// <summary>
        /// Id returned by the script cache; it stays 0 until the first script is added.
        /// </summary>
        private uint _cachedCreationScriptId;
        private readonly object _scriptLockObject = new object();

        public DefaultCandidate(int id, string name, ISchemaCandidate owner)
            : base(name)
        {
            _id = id;
            _owner = owner;
        }

        // Interface members
        public string GetCreateScript(ICreationScriptCache scriptCache)
        {
            // The lock keeps two threads from both fetching the script and adding it to the cache
            // twice.
            lock (_scriptLockObject)
            {
                string script = scriptCache.GetCachedScript(_cachedCreationScriptId);
                // On a cache miss, the script is fetched only when the schema's owner is a
                // database candidate; otherwise the empty or null cached value is returned.
                if (string.IsNullOrEmpty(script) && Owner.Owner != null)
                {
                    var dbCandidate = Owner.Owner as IDatabaseCandidate;
                    if (dbCandidate != null)
                    {
                        script = dbCandidate.GetScript(_id);
                        _cachedCreationScriptId = scriptCache.AddScript(script);
                    }
                }
                return script;
            }
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Default;
        public override IDbObject Owner => _owner;

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("DefaultNormal");
        }
    }
}
