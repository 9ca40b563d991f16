using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The parts of the model that rest on dependencies and privileges, and the object kinds only
    /// a live database reads (operators, indextypes, transformations, database links).
    /// </summary>
    public partial class SchemaCompareDatabase
    {
        private readonly UserPrivileges m_UserPrivileges = new UserPrivileges();

        public Dependencies Dependencies { get; set; } = new Dependencies();

        internal SchemaObjectCollection<Operator> Operators { get; } = new SchemaObjectCollection<Operator>();
        internal SchemaObjectCollection<Indextype> Indextypes { get; } = new SchemaObjectCollection<Indextype>();
        internal SchemaObjectCollection<Transformation> Transformations { get; } = new SchemaObjectCollection<Transformation>();
        internal SchemaObjectCollection<DatabaseLink> DatabaseLinks { get; } = new SchemaObjectCollection<DatabaseLink>();

        public IUserPrivileges UserPrivileges
        {
            get { return m_UserPrivileges; }
        }

        public SchemaObjectCollection<IUserObjectPrivileges> UserObjectPrivileges
        {
            get { return m_UserPrivileges.ObjectPrivileges; }
        }

        public SchemaObjectCollection<IPrivCollection<ISystemPrivilege>> UserSystemPrivileges
        {
            get { return m_UserPrivileges.SystemPrivileges; }
        }

        public SchemaObjectCollection<IPrivCollection<IRolePrivilege>> UserRolesPrivileges
        {
            get { return m_UserPrivileges.RolePrivileges; }
        }

        public SchemaObjectCollection<IPrivCollection<IProgUnitPrivilege>> UserProgUnitPrivileges
        {
            get { return m_UserPrivileges.ProgUnitPrivileges; }
        }
    }
}
