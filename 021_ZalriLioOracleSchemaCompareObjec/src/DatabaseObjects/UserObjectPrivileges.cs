/*
 * Groups the object privileges on one schema object into three sets chosen by each privilege's
 * PrivilegeTargetType; UserPrivileges creates one per schema and object name.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal class UserObjectPrivileges : SchemaObject, IUserObjectPrivileges
    {
        private readonly HashSet<IObjectPrivilege> m_Privileges_i = new HashSet<IObjectPrivilege>();
        private readonly HashSet<IObjectPrivilege> m_Privileges_m = new HashSet<IObjectPrivilege>();
        private readonly HashSet<IObjectPrivilege> m_Privileges_o = new HashSet<IObjectPrivilege>();

        public UserObjectPrivileges(string schema, string name, ILiveDatabase database) : base(schema, name, database)
        {
        }

        public ICollection<IObjectPrivilege> InnerPrivileges => m_Privileges_i;

        public ICollection<IObjectPrivilege> MyPrivileges => m_Privileges_m;

        public ICollection<IObjectPrivilege> OthersPrivileges => m_Privileges_o;

        /// <summary>
        /// Routes each privilege by target type; Error or any other value matches no case, and the
        /// privilege is silently dropped. The sets are HashSets, so an equal privilege added twice
        /// is kept once. A null p throws when its type is read.
        /// </summary>
        public void TryAddPrivilege(IObjectPrivilege p)
        {
            switch (p.PrivilegeTargetType)
            {
                case EOPrType.My: m_Privileges_m.Add(p); break;
                case EOPrType.Others: m_Privileges_o.Add(p); break;
                case EOPrType.Inner: m_Privileges_i.Add(p); break;
            }
        }
    }
}
