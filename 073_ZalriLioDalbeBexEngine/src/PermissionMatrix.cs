using System.Collections;
using System.Collections.Specialized;
using ZalriLio.DalbeBex.Engine;

// Contains the super set of all users and field names between
// two sets of permissions ready for creating an allow/deny visual
// grid.
sealed internal class PermissionMatrix
{
    /// <summary>
    /// Maps each user name to its row index in Type1 and Type2. Indexes are handed out in order of
    /// first appearance, source before target.
    /// </summary>
    private HybridDictionary userIndexTable;
    /// <summary>
    /// Column indexes start at 0 here, but the grid stores them shifted by one. Grid column 0 holds
    /// permissions on the whole object.
    /// </summary>
    private HybridDictionary fieldIndexTable;
    private string[] users;
    /// <summary>
    /// Grid for the source side, indexed as [user, field+1, action slot]. Each cell holds a
    /// PermissionType cast to byte, and 0 means no entry.
    /// </summary>
    private byte[,,] Type1;
    private byte[,,] Type2;

    /// <summary>
    /// Whether a grid between two sets of objects are the same. This might not be the case
    /// because two different users could be visible between the two sets
    /// </summary>
    internal bool MatchesTarget()
    {
        for (int atUser = 0; atUser < userIndexTable.Count; atUser++)
        {
            // The loop runs to Count + 1 to take in the whole-object column 0.
            for (int atField = 0; atField < (fieldIndexTable.Count + 1); atField++)
            {
                // There are 12 action slots, one for each PermissionAction mapped in TypeLookup.
                for (int atType = 0; atType < 12; atType++)
                {
                    if (Type1[atUser, atField, atType] != Type2[atUser, atField, atType]) return false;
                }
            }
        }
        return true;
    }

    // different ordering than Permission.Type and a lookup to match
    static int[] TypeLookup = new int[256];
    static PermissionMatrix()
    {
        TypeLookup[(int)PermissionAction.References] = 0;
        TypeLookup[(int)PermissionAction.Select] = 1;
        TypeLookup[(int)PermissionAction.Insert] = 2;
        TypeLookup[(int)PermissionAction.Delete] = 3;
        TypeLookup[(int)PermissionAction.Update] = 4;
        TypeLookup[(int)PermissionAction.Execute] = 5;
        TypeLookup[(int)PermissionAction.Kill] = 6;
        TypeLookup[(int)PermissionAction.Grant] = 7;
        TypeLookup[(int)PermissionAction.Revoke] = 8;
        TypeLookup[(int)PermissionAction.Deny] = 9;
        TypeLookup[(int)PermissionAction.Backup] = 10;
        TypeLookup[(int)PermissionAction.Refresh] = 11;
    }

    /// <summary>
    /// Helper method to merge two permissions into one
    /// </summary>
    /// <param name="user">User to get effective permissions for</param>
    /// <param name="field">Field to look at, or null for the whole object</param>
    /// <param name="type">The type of permissions</param>
    /// <returns>The merged permission of both sides</returns>
    public PermissionType GetPermission(string user, Field field, PermissionAction type)
    {
        // Throws if the user is not in the table, for example a user skipped under IgnoreUsers.
        int iUser = (int)userIndexTable[user];
        int iField = 0;
        if (field != null)
            iField = ((int)this.fieldIndexTable[field.Name]) + 1;
        int iType = TypeLookup[(int)type];
        PermissionType type1 = (PermissionType)Type1[iUser, iField, iType];
        PermissionType type2 = (PermissionType)Type2[iUser, iField, iType];
        return Permission.MergeType(type1, type2);
    }

    /// <summary>
    /// Basic constructor for a permission dictionary pair
    /// </summary>
    /// <param name="permissions">The permissions to build an array off</param>
    /// <param name="targetPermissions">The permissions to compare against, may be null</param>
    /// <param name="options">Comparison options</param>
    public PermissionMatrix(Permissions permissions, Permissions targetPermissions, Options options)
    {
        this.userIndexTable = null;
        this.fieldIndexTable = null;
        this.users = null;
        this.Type1 = null;
        this.Type2 = null;

        bool isCaseSensitive = ((options & Options.CaseSensitiveObjectDefinition) != Options.None);
        bool ignoreUsers = ((options & Options.IgnoreUsers) != Options.None);

        // When the comparison is not case sensitive, user and field names that differ only by case
        // share one row or column.
        this.userIndexTable = new HybridDictionary(!isCaseSensitive);
        this.fieldIndexTable = new HybridDictionary(!isCaseSensitive);
        // create a super-set of all permissions

        // all users
        foreach (Permission sp in permissions)
        {
            // Under IgnoreUsers, permissions for users defined in the object's own database are
            // left out, so they get no row.
            if (!(ignoreUsers && sp.LightObject().Database.Users.Contains(sp.UserName)))
            {

                if (!userIndexTable.Contains(sp.UserName))
                {
                    userIndexTable.Add(sp.UserName, userIndexTable.Count);
                }
            }
        }
        if (targetPermissions != null)
        {
            foreach (Permission sp in targetPermissions)
            {
                if (!(ignoreUsers && sp.LightObject().Database.Users.Contains(sp.UserName)))
                {

                    if (!userIndexTable.Contains(sp.UserName))
                    {
                        userIndexTable.Add(sp.UserName, userIndexTable.Count);
                    }
                }
            }
        }

        // all fields
        if (permissions.LightObject() is Table || permissions.LightObject() is View)
        {
            Fields lookingAt = null;
            if (permissions.LightObject() is Table)
                lookingAt = ((Table)permissions.LightObject()).Fields;
            if (permissions.LightObject() is View)
                lookingAt = ((View)permissions.LightObject()).Fields;
            foreach (Field f in lookingAt)
            {
                if (!this.fieldIndexTable.Contains(f.Name))
                {
                    this.fieldIndexTable.Add(f.Name, this.fieldIndexTable.Count);
                }
            }
            if (targetPermissions != null)
            {
                Fields targetLookingAt = null;
                if (permissions.LightObject() is Table)
                    targetLookingAt = ((Table)targetPermissions.LightObject()).Fields;
                if (permissions.LightObject() is View)
                    targetLookingAt = ((View)targetPermissions.LightObject()).Fields;

                foreach (Field f in targetLookingAt)
                {
                    if (!this.fieldIndexTable.Contains(f.Name))
                    {
                        this.fieldIndexTable.Add(f.Name, this.fieldIndexTable.Count);
                    }
                }
            }
        }

        // build allow/deny tables
        this.Type1 = new byte[userIndexTable.Count, fieldIndexTable.Count + 1, 12];
        foreach (Permission sp in permissions)
        {
            object oUser = userIndexTable[sp.UserName];
            if (oUser != null)
            {
                int iUser = (int)oUser;
                // An empty field list is treated like a null one, so the permission goes into the
                // whole-object column.
                if (sp.Fields == null || sp.Fields.Count == 0)
                {
                    Type1[iUser, 0, TypeLookup[(int)sp.Action]] = (byte)sp.Type;
                }
                else
                {
                    foreach (Field spField in sp.Fields)
                    {
                        // some fields already might exist on both sides - have to use a detection method
                        Type1[iUser, ((int)this.fieldIndexTable[spField.Name]) + 1, TypeLookup[(int)sp.Action]] = (byte)sp.Type;
                    }
                }
            }
        }
        // build allow/deny tables
        this.Type2 = new byte[userIndexTable.Count, fieldIndexTable.Count + 1, 12];
        if (targetPermissions != null)
        {
            foreach (Permission sp in targetPermissions)
            {
                object oUser = userIndexTable[sp.UserName];
                if (oUser != null)
                {
                    int iUser = (int)oUser;
                    // An empty field list is treated like a null one, matching the source-side
                    // handling above.
                    if (sp.Fields == null || sp.Fields.Count == 0)
                    {
                        Type2[iUser, 0, TypeLookup[(int)sp.Action]] = (byte)sp.Type;
                    }
                    else
                    {
                        foreach (Field spField in sp.Fields)
                        {
                            // some fields already might exist on both sides - have to use a detection method
                            Type2[iUser, ((int)this.fieldIndexTable[spField.Name]) + 1, TypeLookup[(int)sp.Action]] = (byte)sp.Type;
                        }
                    }
                }
            }
        }

        // convert the users hashtable to a list
        this.users = new string[userIndexTable.Count];
        int index = 0;
        // The order comes from enumerating the HybridDictionary, which need not match the row
        // indexes.
        foreach (DictionaryEntry de in userIndexTable)
        {
            users[index++] = (string)de.Key;
        }
    }

    /// <summary>
    /// Property to read users
    /// </summary>
    public string[] GetUserNames { get { return this.users; } }
}
