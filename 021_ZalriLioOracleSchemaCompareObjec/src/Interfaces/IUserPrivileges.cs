/*
 * Groups a user's privileges into four SchemaObjectCollections: object privileges, and role,
 * system and program-unit privileges each wrapped in an IPrivCollection. Each privilege kind has a
 * TryAddPrivilege overload, chosen by the static type of its argument, which returns an entry of
 * the matching collection type. A GetOrCreate method for each kind returns that same entry type.
 * Every method also takes the SchemaCompareDatabase it works against.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IUserPrivileges
    {
        SchemaObjectCollection<IUserObjectPrivileges> ObjectPrivileges { get; }
        SchemaObjectCollection<IPrivCollection<IRolePrivilege>> RolePrivileges { get; }
        SchemaObjectCollection<IPrivCollection<ISystemPrivilege>> SystemPrivileges { get; }
        SchemaObjectCollection<IPrivCollection<IProgUnitPrivilege>> ProgUnitPrivileges { get; }

        IUserObjectPrivileges TryAddPrivilege(IObjectPrivilege privilege, SchemaCompareDatabase database);
        IPrivCollection<ISystemPrivilege> TryAddPrivilege(ISystemPrivilege privilege, SchemaCompareDatabase database);
        IPrivCollection<IRolePrivilege> TryAddPrivilege(IRolePrivilege privilege, SchemaCompareDatabase database);
        IPrivCollection<IProgUnitPrivilege> TryAddPrivilege(IProgUnitPrivilege privilege, SchemaCompareDatabase database);

        /// <summary>
        /// Object privileges are resolved from the privilege itself, while the system, role and
        /// program-unit variants take only a grantee name.
        /// </summary>
        IUserObjectPrivileges GetOrCreateObjPrivilege(IObjectPrivilege privilege, SchemaCompareDatabase database);
        IPrivCollection<ISystemPrivilege> GetOrCreateSystemPrivilege(string grantee, SchemaCompareDatabase database);
        IPrivCollection<IRolePrivilege> GetOrCreateRolePrivilege(string grantee, SchemaCompareDatabase database);
        IPrivCollection<IProgUnitPrivilege> GetOrCreateProgUnitPrivilege(string grantee, SchemaCompareDatabase database);
    }
}
