/*
 * Represents one system privilege granted to a grantee, built either from raw values or from a
 * data reader row with GRANTEE, PRIVILEGE, ADMIN_OPTION and COMMON columns. A privilege name that
 * does not map to a known SystemPrivilegeType becomes Error, and its raw text is kept in
 * UnknownPrivilegeType. Equality and hashing look only at the privilege, not at the grantee or
 * options. ScriptAs tells how the grant is scripted.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    [Obfuscation(Exclude = true)]
    [System.Diagnostics.DebuggerDisplay("{_DebugDisplayAll()}")]
    internal sealed class SystemPrivilege : ISystemPrivilege, PrivilegeBase.IBothOptions, PrivilegeBase.IPrivType<SystemPrivilegeType>, PrivilegeBase.IScriptAs
    {
        public SystemPrivilege(string grantee, string systemPrivilegeType, bool admin_option, bool common)
        {
            Grantee = grantee;
            // An unmapped string yields SystemPrivilegeType.Error; the raw text is then kept so
            // that such privileges can still be told apart and displayed.
            PrivilegeType = SKE<SystemPrivilegeType>.GetTypeFromString(systemPrivilegeType);
            if (PrivilegeType == SystemPrivilegeType.Error)
            {
                UnknownPrivilegeType = systemPrivilegeType;                
            }
            AdminOption = admin_option;
            Common = common;
        }

        // ReSharper disable PossibleInvalidOperationException
        public SystemPrivilege(IDataReader reader)
        {
            string grantee = (string)reader["GRANTEE"];
            var systemPrivilegeType = reader.GetSKE<SystemPrivilegeType>("PRIVILEGE");
            string adminOption = (string)reader["ADMIN_OPTION"];
            string common = (string)reader["COMMON"];
            Grantee = grantee;
            PrivilegeType = systemPrivilegeType;
            if (systemPrivilegeType == SystemPrivilegeType.Error)
            {
                UnknownPrivilegeType = (string)reader["PRIVILEGE"];   
            }
            // Only a value equal to the string YES sets a flag; any other value, such as NO, gives
            // false.
            AdminOption = reader["ADMIN_OPTION"].Equals("YES");
            Common = reader["COMMON"].Equals("YES");
        }
        // ReSharper restore PossibleInvalidOperationException

        #region Grantee

        public string Grantee { get; private set; }

        #endregion

        #region PrivilegeType

        public SystemPrivilegeType PrivilegeType
        {
            get;
            private set;
        }
        #endregion

        #region AdminOption

        public bool AdminOption
        {
            get;
            private set;
        }

        #endregion

        #region Common

        public bool Common { get; private set; }

        #endregion

        #region ScriptAs
        public PrivScriptAs ScriptAs
        {
            get
            {
                // Only AdministerResourceManager is scripted through DBMS_RESOURCE_MANAGER_PRIVS;
                // every other privilege is a plain grant.
                if (PrivilegeType == SystemPrivilegeType.AdministerResourceManager)
                {
                    return PrivScriptAs.DBMS_RESOURCE_MANAGER_PRIVS;
                }

                return PrivScriptAs.Grant;
            }
        }

        #endregion

        #region UnknownPrivilegeType
        public string UnknownPrivilegeType { get; private set; }
        #endregion

        #region IEquatable<ISystemPrivilege> Members

        public bool Equals(ISystemPrivilege other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Known privileges compare by type and unknown ones by their raw text, so two Error
            // privileges both read from MY_PRIV match. Grantee, AdminOption and Common are not
            // compared.
            if (PrivilegeType == SystemPrivilegeType.Error)
            {
                return Equals(other.UnknownPrivilegeType, UnknownPrivilegeType);
            }
            else
            {
                return Equals(other.PrivilegeType, PrivilegeType);
            }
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

            // Only exact SystemPrivilege instances pass; the cast then selects the
            // ISystemPrivilege overload.
            if (obj.GetType() != typeof(SystemPrivilege))
            {
                return false;
            }

            return Equals((SystemPrivilege)obj);
        }

        public override int GetHashCode()
        {
            // Mirrors Equals by hashing the raw text for unknown privileges and the type
            // otherwise, so equal instances hash alike.
            if (PrivilegeType == SystemPrivilegeType.Error)
            {
                return UnknownPrivilegeType.GetHashCode();
            }
            return PrivilegeType.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Every system privilege counts as relevant whatever the options.
        /// </summary>
        public bool IsRelevant(Options options)
        {
            return true;
        }

        private static System.Linq.ILookup<SystemPrivilegeType, SystemPrivilegeType> sysPrivTypeMapping
            = (new System.Collections.Generic.Dictionary<SystemPrivilegeType, SystemPrivilegeType>
            {
                {SystemPrivilegeType.CreateSnapshot, SystemPrivilegeType.CreateMaterializedView},
                {SystemPrivilegeType.CreateAnySnapshot, SystemPrivilegeType.CreateAnyMaterializedView},
                {SystemPrivilegeType.AlterAnySnapshot, SystemPrivilegeType.AlterAnyMaterializedView},
                {SystemPrivilegeType.DropAnySnapshot, SystemPrivilegeType.DropAnyMaterializedView}
            }).ToLookup(a => a.Key, a => a.Value);

        private string _DebugDisplayAll()
        {
            // Shows an unknown privilege as its raw text followed by a question mark, as in
            // MY_PRIV? -> APP_USER.
            return (PrivilegeType == SystemPrivilegeType.Error ? UnknownPrivilegeType + "?" : PrivilegeType.ToString()) + " -> " + Grantee;
        }
    }
}
