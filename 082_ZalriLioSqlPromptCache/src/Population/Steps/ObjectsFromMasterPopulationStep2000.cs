/*
 * Copies master's dbo stored procedures into the current database's dbo schema. Those flagged as
 * system objects are copied first, then those named with the "sp_" prefix, skipping any name the
 * target already has. Unlike the other master step, it reads no sys schema and indexes the
 * server's candidates by name directly.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ObjectsFromMasterPopulationStep2000 : IDatabasePopulationStep
    {
        private readonly IServerCandidate _serverOwner;

        private readonly IDictionary<int, ISchemaCandidate> _schemas;

        public ObjectsFromMasterPopulationStep2000(IServerCandidate serverOwner, IDictionary<int, ISchemaCandidate> schemas)
        {
            _serverOwner = serverOwner;
            _schemas = schemas;
        }

        public string Name => "master objects";

        public long Populate(IDbCommand command)
        {
            // Indexed without a check, and dbo is cast rather than tested, so master and its dbo
            // schema must already be loaded.
            IDatabaseCandidate databaseCandidate = _serverOwner.Candidates["master"];
            ISchemaCandidate target = _schemas.Values.FirstOrDefault((ISchemaCandidate x) => ((ICandidate)x).Name == "dbo");
            if (target == null)
            {
                return 0L;
            }
            ISchemaCandidate dbo = (ISchemaCandidate)((ICandidate)databaseCandidate).Children.Find("dbo", SqlPromptObjectType.Schema);
            foreach (IStoredProcedureCandidate item in ((ICandidate)dbo).Children.Get<IStoredProcedureCandidate>(SqlPromptObjectType.StoredProcedure))
            {
                if (((IDbObject)item).HasSystemObjectFlag && ((ICandidate)target).Children.Find(((ICandidate)item).Name) == null)
                {
                    ((ICandidate)target).Children.Add(item);
                }
            }
            // A procedure that is both flagged and named with "sp_" was added in the first loop,
            // so the name check skips it here.
            foreach (IStoredProcedureCandidate procedure in ((ICandidate)dbo).Children.Get<IStoredProcedureCandidate>(SqlPromptObjectType.StoredProcedure).Where((IStoredProcedureCandidate x) => ((ICandidate)x).Name.StartsWith("sp_")))
            {
                if (((ICandidate)target).Children.Find(((ICandidate)procedure).Name) == null)
                {
                    ((ICandidate)target).Children.Add(procedure);
                }
            }
            // Always 0, as this step counts no rows.
            return 0L;
        }
    }
}
