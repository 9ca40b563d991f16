/*
 * Gathers a user's privileges into four keyed collections. Object privileges are grouped per
 * schema and object; system, role and program unit privileges are grouped per grantee or owner.
 * The TryAddPrivilege overloads find or create the group, store it, then add the privilege. The
 * public GetOrCreate methods for system, role and program unit privileges build a missing group
 * without storing it. Non-object groups are keyed by one string used as both schema and name, so
 * grantee HR is looked up as (HR, HR).
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal class UserPrivileges : IUserPrivileges
    {
        public SchemaObjectCollection<IUserObjectPrivileges> ObjectPrivileges { get; } = new SchemaObjectCollection<IUserObjectPrivileges>();

        public SchemaObjectCollection<IPrivCollection<ISystemPrivilege>> SystemPrivileges { get; } = new SchemaObjectCollection<IPrivCollection<ISystemPrivilege>>();

        public SchemaObjectCollection<IPrivCollection<IRolePrivilege>> RolePrivileges { get; } = new SchemaObjectCollection<IPrivCollection<IRolePrivilege>>();

        public SchemaObjectCollection<IPrivCollection<IProgUnitPrivilege>> ProgUnitPrivileges { get; } = new SchemaObjectCollection<IPrivCollection<IProgUnitPrivilege>>();

        /// <summary>
        /// Finds the group for the privilege's schema and object name, creating and storing an
        /// empty one if absent; unlike TryAddPrivilege, it does not add the privilege itself.
        /// </summary>
        public IUserObjectPrivileges GetOrCreateObjPrivilege(IObjectPrivilege privilege, SchemaCompareDatabase database)
        {
            IUserObjectPrivileges current;
            if (!ObjectPrivileges.TryGetValue(privilege.Schema, privilege.ObjectName, out current))
            {
                                current = new UserObjectPrivileges(privilege.Schema, privilege.ObjectName, database);
                ObjectPrivileges.Add(current);
            }

            return current;
        }

        public IUserObjectPrivileges TryAddPrivilege(IObjectPrivilege privilege, SchemaCompareDatabase database)
        {
            IUserObjectPrivileges item;
            if (!ObjectPrivileges.TryGetValue(privilege.Schema, privilege.ObjectName, out item))
            {
                                item = new UserObjectPrivileges(privilege.Schema, privilege.ObjectName, database);
                ObjectPrivileges.Add(item);
            }

                        // Delegates to the group's own TryAddPrivilege, which for
                        // UserObjectPrivileges files it by target type.
                        item.TryAddPrivilege(privilege);
            return item;
        }

        public IPrivCollection<ISystemPrivilege> TryAddPrivilege(ISystemPrivilege privilege, SchemaCompareDatabase database)
        {
            // System and role privileges are grouped by grantee, program unit privileges by owner.
            return TryAddPrivilege(SystemPrivileges, privilege, privilege.Grantee, database);
        }

        public IPrivCollection<IRolePrivilege> TryAddPrivilege(IRolePrivilege privilege, SchemaCompareDatabase database)
        {
            return TryAddPrivilege(RolePrivileges, privilege, privilege.Grantee, database);
        }

        public IPrivCollection<IProgUnitPrivilege> TryAddPrivilege(IProgUnitPrivilege privilege, SchemaCompareDatabase database)
        {
            return TryAddPrivilege(ProgUnitPrivileges, privilege, privilege.Owner, database);
        }

        public IPrivCollection<ISystemPrivilege> GetOrCreateSystemPrivilege(string grantee, SchemaCompareDatabase database)
        {
            return GetOrCreatePrivilege(SystemPrivileges, grantee, database);
        }

        public IPrivCollection<IRolePrivilege> GetOrCreateRolePrivilege(string grantee, SchemaCompareDatabase database)
        {
            return GetOrCreatePrivilege(RolePrivileges, grantee, database);
        }

        public IPrivCollection<IProgUnitPrivilege> GetOrCreateProgUnitPrivilege(string grantee, SchemaCompareDatabase database)
        {
            return GetOrCreatePrivilege(ProgUnitPrivileges, grantee, database);
        }

        /// <summary>
        /// Looks up (schema, name) and, on a miss, builds a collection through PrivilegeBase.Create
        /// from the schema alone. Only with add true is it stored, so with add false each miss
        /// yields a fresh, unstored collection.
        /// </summary>
        private static IPrivCollection<T> GetOrCreatePrivilege<T>(SchemaObjectCollection<IPrivCollection<T>> privileges, string schema, string name, SchemaCompareDatabase database, bool add = false)
        {
            IPrivCollection<T> privilegeCollection;
            if (!privileges.TryGetValue(schema, name, out privilegeCollection))
            {
                                privilegeCollection = PrivilegeBase.Create<T>(schema, database);
                if (add)
                {
                    privileges.Add(privilegeCollection);
                }
            }
            return privilegeCollection;
        }
        /// <summary>
        /// Passes add true, so a missing group is stored, then adds the privilege when it is not
        /// null; a null privilege still leaves an empty group behind. Example: two system
        /// privileges for grantee HR create one group keyed (HR, HR) on the first call and append
        /// to it on the second.
        /// </summary>
        private static IPrivCollection<T> TryAddPrivilege<T>(SchemaObjectCollection<IPrivCollection<T>> privileges, T privilege, string schema, string name, SchemaCompareDatabase database)
        {
            IPrivCollection<T> privilegeCollection = GetOrCreatePrivilege<T>(privileges, schema, name, database, true);

            if (privilege != null)
            {
                privilegeCollection.Privileges.Add(privilege);
            }

            return privilegeCollection;
        }
        private static IPrivCollection<T> TryAddPrivilege<T>(SchemaObjectCollection<IPrivCollection<T>> privileges, T privilege, string key, SchemaCompareDatabase database)
        {
            return TryAddPrivilege(privileges, privilege, key, key, database);
        }
        private static IPrivCollection<T> GetOrCreatePrivilege<T>(SchemaObjectCollection<IPrivCollection<T>> privileges, string key, SchemaCompareDatabase database)
        {
            return GetOrCreatePrivilege(privileges, key, key, database, false);
        }
    }
}
