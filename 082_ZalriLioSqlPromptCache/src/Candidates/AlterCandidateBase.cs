/*
 * Keeps a candidate's CREATE script in a shared ICreationScriptCache under an id held per
 * instance. GetCreateScript looks up that id and, if the result is null or empty, builds the
 * script with the subclass's GetScript and stores the id returned by AddScript. GetAlterScript
 * takes the same lock and resets the id to 0, the value it has before anything is cached.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Scripting;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal abstract class AlterCandidateBase : QualifiableCandidateBase, IAlterCandidate
	{
		readonly int _id;
		readonly IDbObject _owner;
		readonly object _createScriptLockObject = new object();
		uint _cachedCreationScriptId;
		public abstract string GetDropScript();

		public abstract IObjectScripter GetObjectScripter();
		protected abstract string GetScript(ScriptType scriptType);

		protected string CreationSQL
		{
			get
			{
				// The unadorned script is read from the owning database candidate by this
				// candidate's id, or is empty if there is none. A script that already ends in CRLF
				// gets "GO\r\n" added directly. Otherwise a CRLF is inserted first so GO starts
				// its own line.
				if (GetUnadornedCreateScript().EndsWith("\r\n"))
				{
					return GetUnadornedCreateScript() + "GO\r\n";
				}
				return GetUnadornedCreateScript() + "\r\nGO\r\n";
			}
		}

		protected AlterCandidateBase(int id, string name, IDbObject schemaCandidate)
			: base(name)
		{
			_id = id;
			_owner = schemaCandidate;
		}

		public string GetCreateScript(ICreationScriptCache scriptCache)
		{
			lock (_createScriptLockObject)
			{
				var createScript = scriptCache.GetCachedScript(_cachedCreationScriptId);
				if (string.IsNullOrEmpty(createScript))
				{
					createScript = GetScript(ScriptType.Create);
					_cachedCreationScriptId = scriptCache.AddScript(createScript);
				}
				return createScript;
			}
		}

		public string GetAlterScript()
		{
			lock (_createScriptLockObject)
			{
				_cachedCreationScriptId = 0;
				return GetScript(ScriptType.Alter);
			}
		}

		public virtual string GetUnadornedCreateScript()
		{
			if (_owner.Owner != null)
			{
				if (_owner.Owner is IDatabaseCandidate database)
				{
					return database.GetScript(_id);
				}
			}

			return "";
		}
	}
}
