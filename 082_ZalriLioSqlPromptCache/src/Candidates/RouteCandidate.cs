/*
 * Service Broker route candidate owned by a database rather than a schema. The base class
 * qualifies completions with that database through Owner, and the route icon is shown.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class RouteCandidate : QualifiableCandidateBase, IRouteCandidate
	{
		private readonly IDatabaseCandidate _owner;
		public override IDbObject Owner => _owner;

		public RouteCandidate(int id,
							  string name,
							  IDatabaseCandidate database)
			: base(name)
		{
			_owner = database;
		}

		public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Route;

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("RouteNormal");
		}
	}
}
