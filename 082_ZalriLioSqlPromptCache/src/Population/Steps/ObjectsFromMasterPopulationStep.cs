/*
 * Makes objects from master visible in the current database's dbo schema: the sys schema's stored
 * procedures, rules, defaults and tables, and the dbo procedures named with "sp_". The step finds
 * the master database among the server's candidates and takes its sys and dbo schemas, or the
 * current database's own schemas when that database is master. Each candidate is added to the
 * target only if the target has no child of that name yet, so objects already defined locally win.
 * It runs no query and always returns 0.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ObjectsFromMasterPopulationStep : IDatabasePopulationStep
    {
        /// <summary>
        /// The server's candidate list must already hold a master database, otherwise the step does
        /// nothing.
        /// </summary>
        private readonly IServerCandidate _serverOwner;

        private readonly IDictionary<int, ISchemaCandidate> _schemas;

        private readonly bool _isMasterDatabase;

        public ObjectsFromMasterPopulationStep(IServerCandidate serverOwner, IDictionary<int, ISchemaCandidate> schemas, bool isMasterDatabase)
        {
            _serverOwner = serverOwner;
            _schemas = schemas;
            _isMasterDatabase = isMasterDatabase;
        }

        public string Name => "master objects";

        public long Populate(IDbCommand command)
        {
            // Master is looked up even when the current database is master, so it must be present
            // in that case too.
            if (!(((ICandidateCollection)_serverOwner.Candidates).Find("master", SqlPromptObjectType.Database) is IDatabaseCandidate databaseCandidate))
            {
                return 0L;
            }
            ISchemaCandidate target = _schemas.Values.FirstOrDefault((ISchemaCandidate x) => ((ICandidate)x).Name == "dbo");
            ISchemaCandidate sys = ((ICandidate)databaseCandidate).Children.Find("sys", SqlPromptObjectType.Schema) as ISchemaCandidate;
            ISchemaCandidate dbo = ((ICandidate)databaseCandidate).Children.Find("dbo", SqlPromptObjectType.Schema) as ISchemaCandidate;
            // When populating master itself, its own sys and dbo schemas from _schemas replace the
            // ones read from master's cached candidate.
            if (_isMasterDatabase)
            {
                sys = _schemas.Values.FirstOrDefault((ISchemaCandidate x) => ((ICandidate)x).Name == "sys");
                dbo = _schemas.Values.FirstOrDefault((ISchemaCandidate x) => ((ICandidate)x).Name == "dbo");
            }
            if (target == null)
            {
                return 0L;
            }
            if (sys == null || dbo == null)
            {
                return 0L;
            }
            SqlPromptObjectType[] array = new SqlPromptObjectType[4]
            {
                SqlPromptObjectType.StoredProcedure,
                SqlPromptObjectType.Rule,
                SqlPromptObjectType.Default,
                SqlPromptObjectType.Table
            };
            foreach (SqlPromptObjectType type in array)
            {
                foreach (ICandidate candidate in ((ICandidate)sys).Children.Get<ICandidate>(type))
                {
                    // The match is by name only, without type, so a local object of any kind with
                    // the same name blocks the master one.
                    if (((ICandidate)target).Children.Find(candidate.Name) == null)
                    {
                        ((ICandidate)target).Children.Add(candidate);
                    }
                }
            }
            // Procedures in master's dbo schema are copied only if named with the "sp_" prefix,
            // for example sp_a but not usp_a.
            foreach (IStoredProcedureCandidate procedure in ((ICandidate)dbo).Children.Get<IStoredProcedureCandidate>(SqlPromptObjectType.StoredProcedure).Where((IStoredProcedureCandidate x) => ((ICandidate)x).Name.StartsWith("sp_")))
            {
                if (((ICandidate)target).Children.Find(((ICandidate)procedure).Name) == null)
                {
                    ((ICandidate)target).Children.Add(procedure);
                }
            }
            return 0L;
        }
    }
}
