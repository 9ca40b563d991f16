/*
 * Schema candidate inside a database that holds a multi-type child collection. That collection's
 * case sensitivity is taken from the owning database when the schema is created. Candidates and
 * Children return the same collection, and the icon depends on the owning server's version.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class SchemaCandidate : DbObjectBase, ISchemaCandidate
	{
		private readonly CandidateCollectionMultiType _children;
		private int _cachedHashCode;

		public SchemaCandidate(string schemaName, IDatabaseCandidate owner)
			: base(schemaName)
		{
			DatabaseOwner = owner;
			_children = new CandidateCollectionMultiType(owner.IsCaseSensitive);
		}

		public ICandidateCollection Candidates
		{
			get { return _children; }
		}

		public override ICandidateCollection Children
		{
			get { return _children; }
		}

		public IDatabaseCandidate DatabaseOwner { get; }

		public override IDbObject Owner
		{
			get { return DatabaseOwner; }
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.Schema; }
		}

		public override Image GetImage()
		{
			// A schema's Owner is its database, so Owner.Owner reaches the server.
			var serverCandidate = Owner.Owner as IServerCandidate;
			// On a server reporting SQL 2000 the user icon is shown instead of the schema icon.
			return serverCandidate != null && serverCandidate.ServerVersion == ServerVersion.Sql2000
					? ResourceCache<Icons>.GetBitmap("UserNormal")
					: ResourceCache<Icons>.GetBitmap("SchemaNormal");
		}

		public override int GetHashCode()
		{
			// Zero means not yet computed, so a base hash of 0 is recomputed on every call.
			if (_cachedHashCode == 0)
				_cachedHashCode = base.GetHashCode();
			return _cachedHashCode;
		}
	}
}
