/*
 * A role granted on a program unit, built either from values or from a data reader row, and always
 * scripted as a grant. Equality and hashing use the role, object name and privilege type but
 * ignore the owner, so two grants that differ only in owner count as the same.
 */
using System.Data;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class ProgUnitPrivilege : IProgUnitPrivilege
	{
		public string ObjectName { get; private set; }
		public string Owner { get; private set; }
		public ProgUnitPrivilegeType PrivilegeType { get; private set; }
		public string Role { get; private set; }

		public ProgUnitPrivilege(string Role, string Owner, string ObjectName, ProgUnitPrivilegeType PrivilegeType)
		{
			this.Role = Role;
			this.Owner = Owner;
			this.ObjectName = ObjectName;
			this.PrivilegeType = PrivilegeType;
		}

		/// <summary>
		/// Columns are cast directly to string, so a DBNull in ROLE, OBJECT_NAME or OWNER makes the
		/// cast throw InvalidCastException.
		/// </summary>
		public ProgUnitPrivilege(IDataReader reader)
		{
			Role = (string)reader["ROLE"];
			ObjectName = (string)reader["OBJECT_NAME"];
			Owner = (string)reader["OWNER"];

			PrivilegeType = DatabaseUtils.GetSKE<ProgUnitPrivilegeType>(reader, "OBJECT_TYPE");
		}

		public PrivScriptAs ScriptAs => PrivScriptAs.Grant;

		public bool Equals(IProgUnitPrivilege other)
		{
			if (other == null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Owner is left out here, which matches GetHashCode.
			return Equals(other.Role, Role) && Equals(other.ObjectName, ObjectName) && Equals(other.PrivilegeType, PrivilegeType);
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
			// The exact type check means another IProgUnitPrivilege implementation never equals
			// this one through this override, even when its fields match.
			if (obj.GetType() != typeof(ProgUnitPrivilege))
			{
				return false;
			}
			return Equals((IProgUnitPrivilege)((ProgUnitPrivilege)obj));
		}

		public override int GetHashCode()
		{
			// Multiplying by 397 mixes the three fields; a null Role or ObjectName throws
			// NullReferenceException here.
			return (((Role.GetHashCode() * 397) ^ ObjectName.GetHashCode()) * 397) ^ PrivilegeType.GetHashCode();
		}
	}
}
