/*
 * Represents a contract as a qualifiable completion candidate. It passes only its name to the base
 * class, keeps the given database as its Owner, reports the Contract object type and uses the
 * "ContractNormal" bitmap as its icon.
 */
using System.Drawing;

using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

using ResourceCache = ZalriLio.SqlPrompt.Metadata.ResourceCache.ResourceCache<ZalriLio.SqlPrompt.Metadata.Icons>;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class ContractCandidate : QualifiableCandidateBase, IContractCandidate
	{
		/// <summary>
		/// Returned by Owner, so a contract's parent in the object tree is its database.
		/// </summary>
		private readonly IDatabaseCandidate _owner;

		public override IDbObject Owner
		{
			get
			{
				return _owner;
			}
		}

		public ContractCandidate(int id, string name, IDatabaseCandidate database)
			: base(name)
		{
			_owner = database;
		}

		public override SqlPromptObjectType ObjectType
		{
			get
			{
				return SqlPromptObjectType.Contract;
			}
		}

		public override Image GetImage()
		{
			return ResourceCache.GetBitmap("ContractNormal");
		}
	}
}
