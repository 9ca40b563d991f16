/*
 * Service Broker message type candidate scoped to a database. The database passed in becomes the
 * Owner, so the qualifying base class builds completions from that owner.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class MessageTypeCandidate : QualifiableCandidateBase, IMessageTypeCandidate
	{
		/// <summary>
		/// Set once in the constructor and returned by Owner; it is the database, not a schema.
		/// </summary>
		readonly IDatabaseCandidate _owner;
		public override IDbObject Owner
		{
			get { return _owner; }
		}

		public MessageTypeCandidate(int id,
									string name,
									IDatabaseCandidate database)
			: base(name)
		{
			_owner = database;
		}
	
		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.MessageType; }
		}

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("MessageTypeNormal");
		}
	}
}
