using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	/// <summary>
	/// Adds XML schema collections under their owning schema. The schema step must have run first.
	/// </summary>
	internal sealed class XmlSchemaCollectionPopulationStep : IDatabasePopulationStep
	{
	    private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly IDictionary<int, ISchemaCandidate> _schemas;
		private readonly IDictionary<int, IDbObject> _objects;

		public XmlSchemaCollectionPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, ISchemaCandidate> schemas, IDictionary<int, IDbObject> objects)
		{
		    _queryFactory = queryFactory;
		    _schemas = schemas;
			_objects = objects;
		}

		public string Name
		{
			get { return "xml schema collections"; }
		}

	    public long Populate(IDbCommand command)
	    {
	        var query = _queryFactory.CreateXmlSchemaCollectionQuery();
	        var xmlSchemaCollections = query.Execute(command);

	        foreach (var xmlSchemaCollection in xmlSchemaCollections)
	        {
	            // Special XML schema collection that exists in every database but is not in dbo schema.
	            // We move it to dbo schema in sys metadata to make it much easier to compare and revert
	            // in a compare where only some things are selected.
	            // Must ignore it from sql prompt cache otherwise SQL Prompt enumerates the same schema
	            // collection twice, under sys:dbo and dbo schema.
	            if (xmlSchemaCollection.Name == "sys" && xmlSchemaCollection.Id == 1)
	            {
	                continue;
	            }

	            ISchemaCandidate owner;

	            // Collections whose schema is not cached are skipped entirely, in neither the map
	            // nor a schema.
	            if (_schemas.TryGetValue(xmlSchemaCollection.SchemaId, out owner))
	            {
	                var candidate = new XmlSchemaCollectionCandidate(xmlSchemaCollection.Name, owner);
	                _objects.Add(xmlSchemaCollection.Id, candidate);
	                owner.Candidates.Add(candidate);
	            }
	        }

	        // Counts all returned rows, including skipped ones.
	        return xmlSchemaCollections.Count;
	    }
	}
}
