/*
 * Creates a filegroup candidate from the name of each filegroup row and adds it to the supplied
 * collection. No rows are filtered or deduplicated here.
 */
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
	sealed class FileGroupPopulationStep : IDatabasePopulationStep
	{
		public FileGroupPopulationStep(IPopulationStepQueryFactory queryFactory, ICandidateCollection<IFilegroupCandidate> fileGroups)
		{
			_queryFactory = queryFactory;
			_fileGroups = fileGroups;
		}

		public string Name => "file groups";

		public long Populate(IDbCommand command)
		{
			var query = _queryFactory.CreateFileGroupQuery();

			var ie = query.Execute(command);

			foreach (FileGroup fileGroup in ie)
			{
				var filegroupCandidate = new FilegroupCandidate(fileGroup.Name);
				_fileGroups.Add(filegroupCandidate);
			}
			// Returns the number of query rows, which equals the number of candidates added in
			// this call.
			return ie.Count;
		}

		private readonly IPopulationStepQueryFactory _queryFactory;
		private readonly ICandidateCollection<IFilegroupCandidate> _fileGroups;
	}
}
