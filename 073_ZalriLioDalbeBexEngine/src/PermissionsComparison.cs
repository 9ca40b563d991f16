/*
 * Turns the source and target permission sets into two byte grids indexed by principal, column and
 * permission level, so that matching cells can be compared directly. The constructor builds three
 * name-to-index dictionaries (principals, columns, levels) from both sides, then fills one grid
 * per side from them. CompareWith scans every cell and yields an EqualityDifference wherever the
 * two grids disagree. WorkRequired reads a single cell pair and passes it to
 * Permission.GetRequiredPermissionAlterAction to decide the change the target needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Class for aggregating permissions and doing comparisons between permisssions. This helps
    /// to avoid generating unnecessary permission changes
    /// </summary>
    internal sealed class PermissionsComparison
    {
        /// <summary>
        /// Create a new comparison class for a set of permissions against the equivalent objects in another database
        /// </summary>
        /// <param name="permissions"></param>
        /// <param name="targetPermissions"></param>
        /// <param name="options"></param>
        public PermissionsComparison(Permissions permissions, Permissions targetPermissions, Options options)
        {
            // The comparer chosen here applies to both the principal and the column dictionaries.
            var caseSensitive = options.AreAllEnabled(Options.CaseSensitiveObjectDefinition);
            var ignoreUsers = options.AreAllEnabled(Options.IgnoreUsers);
            // The three dictionaries must be built before GetPermissionBytes runs, because it
            // sizes and indexes its grid from m_Users, m_Fields and m_ActionRef.
            m_ActionRef = GetActionsReference(permissions, targetPermissions, ignoreUsers);
            m_Fields = GetFieldsList(permissions, targetPermissions, caseSensitive);
            m_Users = GetUsersList(permissions, targetPermissions, caseSensitive, ignoreUsers);
            m_PermissionBytes = GetPermissionBytes(permissions);
            m_TargetPermissionBytes = GetPermissionBytes(targetPermissions);
        }

        /// <summary>
        /// Enumerate differences found in the permissions
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<EqualityDifference> CompareWith()
        {
            // create dictionaries in order to show better labels
            var users = new Lazy<Dictionary<int, string>>(() => m_Users.ToDictionary(x => x.Value, x => x.Key));
            // Each lookup is the inverse of its index dictionary, turning a grid index back into a
            // label. Lazy means it is only built once a difference is found.
            var columns = new Lazy<Dictionary<int, string>>(() => m_Fields.ToDictionary(x => x.Value, x => x.Key));
            var actions = new Lazy<Dictionary<int, PermissionLevel>>(() => m_ActionRef.ToDictionary(x => x.Value, x => x.Key));
            for (int i = 0; i < m_Users.Count; i++)
            {
                // Column slot 0 holds object-wide permissions, and slot n+1 holds field index n.
                // This is why the loop runs to Count + 1 and the label lookup below uses j - 1.
                for (int j = 0; j < m_Fields.Count + 1; j++)
                {
                    for (int k = 0; k < m_ActionRef.Count; k++)
                    {
                        // A cell stays 0 when no statement was recorded for that principal, column
                        // and level.
                        byte permission = m_PermissionBytes[i, j, k];
                        byte targetPermission = m_TargetPermissionBytes[i, j, k];
                        if (permission != targetPermission)
                        {
                            bool hasPermission = permission != 0;
                            bool doesHaveTargetPermission = targetPermission != 0;
                            string userName = users.Value.ContainsKey(i) ? users.Value[i] : "(none)";
                            // For the object-wide slot, j - 1 is -1, which is never a key, so the
                            // label becomes "(none)".
                            string columnName = columns.Value.ContainsKey(j - 1) ? columns.Value[j - 1] : "(none)";
                            string action = actions.Value.ContainsKey(k) ? actions.Value[k].ToString() : "(none)";
                            // A side with no statement in the cell gets null context values, so
                            // each context shows only where a permission exists.
                            yield return new EqualityDifference("Permission", GetPermissionType(permission), GetPermissionType(targetPermission))
                                .AddContext("Permissions on column", hasPermission ? columnName : null, doesHaveTargetPermission ? columnName : null)
                                .AddContext("Permissions for user", hasPermission ? userName : null, doesHaveTargetPermission ? userName : null)
                                .AddContext("Permissions", hasPermission ? action : null, doesHaveTargetPermission ? action : null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Describe the permission
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetPermissionType(int value)
        {
            // The stored byte is cast back to the statement type; None becomes null, so the
            // difference shows no value for that side.
            var type = (PermissionStatementType)value;
            return (type == PermissionStatementType.None) ? null : type.ToString();
        }

        /// <summary>
        /// Compare a permission in the source database against the equivalent permission in the target database
        /// and determine how the target database needs to be updated to match the source
        /// </summary>
        /// <param name="user"></param>
        /// <param name="field"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public PermissionStatementType WorkRequired(string user, IField field, PermissionLevel level)
        {
            // The dictionary indexers throw KeyNotFoundException for a principal, field name or
            // level that was not seen when the comparison was built.
            var userIndex = m_Users[user];
            // A null field means the object-wide permission in slot 0; otherwise the field index
            // is shifted by one, as in GetPermissionBytes.
            var fieldIndex = 0;
            if (field != null)
                fieldIndex = m_Fields[field.Name] + 1;
            var actionIndex = m_ActionRef[level];
            var statement = (PermissionStatementType)m_PermissionBytes[userIndex, fieldIndex, actionIndex];
            var alterStatement = (PermissionStatementType)m_TargetPermissionBytes[userIndex, fieldIndex, actionIndex];
            return Permission.GetRequiredPermissionAlterAction(statement, alterStatement);
        }

        //readonly dictionries
        private readonly Dictionary<PermissionLevel, int> m_ActionRef;
        /// <summary>
        /// Both dictionaries map a name to a dense zero-based index, assigned in first-seen order,
        /// that serves as one grid dimension.
        /// </summary>
        private readonly Dictionary<string, int> m_Users;
        private readonly Dictionary<string, int> m_Fields;

        /// <summary>
        /// Dimensions are principals × (fields + 1) × levels. Each byte is a
        /// PermissionStatementType cast to byte.
        /// </summary>
        readonly byte[, ,] m_PermissionBytes;
        readonly byte[, ,] m_TargetPermissionBytes;

        /// <summary>
        /// Internal property to access list of users from outside the class (mainly for debugging
        /// and testing
        /// </summary>
        public Dictionary<string, int>.KeyCollection Users
        {
            // Only principals that survived the IgnoreUsers filter are listed here.
            get { return m_Users.Keys; }
        }

        /// <summary>
        /// Internal collection of permission levels contained in this collection
        /// </summary>
        public Dictionary<PermissionLevel, int>.KeyCollection PermissionLevels
        {
            get { return m_ActionRef.Keys; }
        }

        #region Static data manipulation methods

        /// <summary>
        /// Create list of the actions possible - used for easy and fast lookup
        /// </summary>
        /// <param name="permissions"></param>
        /// <param name="targetPermissions"></param>
        /// <param name="ignoreUsers"></param>
        /// <returns></returns>
        private Dictionary<PermissionLevel, int> GetActionsReference(Permissions permissions, Permissions targetPermissions, bool ignoreUsers)
        {
            var actionDict = new Dictionary<PermissionLevel, int>();
            foreach (var p in permissions)
            {
                // With IgnoreUsers on, only role principals contribute levels, which matches the
                // principal filter in GetUsersList.
                if (ignoreUsers && !Permissions.IsRole(p.Securable.Database, p.Principal))
                    continue;
                if (!actionDict.ContainsKey(p.PermissionLevel))
                    actionDict.Add(p.PermissionLevel, actionDict.Count);
            }
            // Source levels get the lowest indexes; target levels not seen in the source are
            // appended after them.
            if (targetPermissions != null)
                foreach (var p in targetPermissions)
                {
                    if (ignoreUsers && !Permissions.IsRole(p.Securable.Database, p.Principal))
                        continue;
                    if (!actionDict.ContainsKey(p.PermissionLevel))
                        actionDict.Add(p.PermissionLevel, actionDict.Count);
                }
            return actionDict;
        }

        private byte[, ,] GetPermissionBytes(Permissions permissions)
        {
            // Array of Users x Fields/Columns x Permissions
            var bytes = new byte[m_Users.Count, m_Fields.Count+1, m_ActionRef.Count];
            // A missing permission set leaves the whole grid at 0, so every source cell then
            // differs from the target only where the source has a statement.
            if (permissions == null)
                return bytes;
            foreach (var item in permissions)
            {
                // Principals dropped by the IgnoreUsers filter have no index and are skipped here.
                if (!m_Users.ContainsKey(item.Principal)) continue;
                var user = m_Users[item.Principal];
                if (item.Fields == null || item.Fields.Count == 0)
                {
                    // A permission with no fields lands in the object-wide slot. If several
                    // statements fall on the same cell, the last one written wins.
                    bytes[user, 0, m_ActionRef[item.PermissionLevel]] = ((byte)item.StatementType);
                }
                else
                {
                    foreach (var field in item.Fields)
                    {
                        // Example: with users {a:0, r:1}, fields {Id:0, Name:1} and levels
                        // {Select:0}, a Name statement for r is written to [1, 2, 0].
                        bytes[user, m_Fields[field.Name]+1, m_ActionRef[item.PermissionLevel]] = ((byte)item.StatementType);
                    }
                }
            }
            return bytes;
        }

        /// <summary>
        /// Column indexes come from the parent object's own columns, not from the permissions. They
        /// are taken from a table or view, or from the return fields of a table or inline function.
        /// </summary>
        private static Dictionary<string, int> GetFieldsList(Permissions permissions, Permissions targetPermissions, bool caseSensitive)
        {
            var fieldsdict = new Dictionary<string, int>(Utils.GetStringComparer(caseSensitive));
            Fields fields = null;
            var tpar = permissions.Parent as ViewTableSuperClass;
            var fpar = permissions.Parent as Function;
            if (tpar != null)
                fields = tpar.Fields;
            else if (fpar != null)
            {
                // Other kinds of function contribute no columns, so only slot 0 exists for them.
                if (fpar.FunctionType == FunctionType.Table || fpar.FunctionType == FunctionType.Inline)
                    fields = fpar.ReturnFields;
            }
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    if (!fieldsdict.ContainsKey(field.Name))
                        fieldsdict.Add(field.Name, fieldsdict.Count);
                }
                // The target's columns are read only when the source parent supplied columns.
                // Otherwise the dictionary stays empty even if the target has columns.
                if (targetPermissions != null)
                {
                    Fields ftfields = null;
                    var targettpar = targetPermissions.Parent as ViewTableSuperClass;
                    var targetfpar = targetPermissions.Parent as Function;
                    if (targettpar != null)
                        ftfields = targettpar.Fields;
                    else if (targetfpar != null)
                    {
                        if (targetfpar.FunctionType == FunctionType.Table || targetfpar.FunctionType == FunctionType.Inline)
                            ftfields = targetfpar.ReturnFields;
                    }
                    if (ftfields != null)
                    {
                        foreach (var field in ftfields)
                        {
                            // A column already present from the source keeps its index, so each
                            // name maps to one shared slot in both grids.
                            if (!fieldsdict.ContainsKey(field.Name))
                                fieldsdict.Add(field.Name, fieldsdict.Count);
                        }
                    }
                }
            }
            return fieldsdict;
        }

        private static Dictionary<string, int> GetUsersList(Permissions permissions, Permissions targetPermissions, bool caseSensitive, bool ignoreUsers)
        {
            // The source is enumerated without a null check, while the target may be null.
            var usersDict = new Dictionary<string, int>(Utils.GetStringComparer(caseSensitive));

            foreach (var perm in permissions)
            {
                // When IgnoreUsers is enabled, non-role principals never get an index, so their
                // permissions are left out of both grids.
                if (ignoreUsers && Permissions.IsRole(perm.Securable.Database, perm.Principal) == false)
                    continue;
                if (!usersDict.ContainsKey(perm.Principal))
                    usersDict.Add(perm.Principal, usersDict.Count);
            }

            if(targetPermissions != null)
            foreach (var perm in targetPermissions)
            {
                if (ignoreUsers && Permissions.IsRole(perm.Securable.Database, perm.Principal) == false)
                    continue;
                if (!usersDict.ContainsKey(perm.Principal))
                    usersDict.Add(perm.Principal, usersDict.Count);
            }
           
            return usersDict;
        }

        #endregion
    }
}
