/*
 * Turns a scalar-function candidate into an aggregate one. The constructor is passed through
 * unchanged, and only the reported object type and the bitmap fetched from the icon resource cache
 * differ.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class AggregateFunctionCandidate : ScalarFunctionCandidate, IAggregateFunctionCandidate
	{
		public AggregateFunctionCandidate(int id, string name, ISchemaCandidate schemaCandidate)
			: base(id, name, schemaCandidate)
		{
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.AggregateFunction; }
		}

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("AggregateFunctionNormal");
		}
	}
}
