/*
 * Represents a database role as a completion candidate that takes only a name, reports the Role
 * object type and uses the "RoleNormal" bitmap as its icon.
 */
using System.Drawing;

using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

using ResourceCache = ZalriLio.SqlPrompt.Metadata.ResourceCache.ResourceCache<ZalriLio.SqlPrompt.Metadata.Icons>;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class DatabaseRoleCandidate : DbObjectBase, IRoleCandidate
	{
		public DatabaseRoleCandidate(string name)
			: base(name)
		{

		}
		public override SqlPromptObjectType ObjectType
		{
			get
			{
				return ZalriLio.SqlPrompt.Metadata.SqlPromptObjectType.Role;
			}
		}

		public override Image GetImage()
		{
			return ResourceCache.GetBitmap("RoleNormal");
		}

		/// <summary>
		/// Always null, so a role candidate has no parent object to qualify it or place it in the
		/// object tree.
		/// </summary>
		public override IDbObject Owner { get { return null; } }
	}
}
