/*
 * A role granted to a grantee, with admin, common and default flags, built either from values or
 * from a data reader row and always scripted as a grant. Equality and hashing use only Role, so
 * grants of the same role to different grantees, or with different options, compare equal.
 */
using System.Data;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class RolePrivilege : IRolePrivilege
	{
		public RolePrivilege(string Grantee, string Role, bool AdminOption, bool Common, bool DefaultRole) 
		{
			this.Grantee = Grantee;
			this.Role = Role;
			this.AdminOption = AdminOption;
			this.Common = Common;
			this.DefaultRole = DefaultRole;
		}

		public RolePrivilege(IDataReader reader)
		{
			Grantee = (string)reader["GRANTEE"];
			Role = (string)reader["GRANTED_ROLE"];
			// Each flag compares the column value with the string "YES"; any other value,
			// including DBNull or "yes", gives false.
			AdminOption = reader["ADMIN_OPTION"].Equals("YES");
			Common = reader["COMMON"].Equals("YES");
			DefaultRole = reader["DEFAULT_ROLE"].Equals("YES");
		}

		public string Grantee { get; }

        public string Role { get; }

		public bool AdminOption { get; }

		public bool Common { get; }

		public bool DefaultRole { get; }

        public bool Equals(IRolePrivilege other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return Equals(other.Role, Role);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact type test means another IRolePrivilege implementation never equals this
            // one through this override.
            if (obj.GetType() != typeof(RolePrivilege))
            {
                return false;
            }
            return Equals((IRolePrivilege) ((RolePrivilege) obj));
        }

        public override int GetHashCode()
        {
            // The hash is taken from Role alone, which keeps it consistent with Equals; a null
            // Role throws NullReferenceException.
            int result = Role.GetHashCode();
            return result;
        }

        public PrivScriptAs ScriptAs => PrivScriptAs.Grant;
	}
}
