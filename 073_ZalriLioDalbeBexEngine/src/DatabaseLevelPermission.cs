/*
 * Immutable record of one database-level permission statement: the user it concerns, the statement
 * type and the action. Its values are fixed at construction, which only code in the same assembly
 * can call, and are exposed through read-only properties.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    #region DatabaseLevelPermission

    public sealed class DatabaseLevelPermission
    {
        #region Private Members

        private readonly PermissionStatementType m_Type;
        private readonly DatabaseLevelPermissionAction m_Action;
        private readonly string m_UserName;

        #endregion
        #region Constructors

        /// <summary>
        /// No argument is checked, so a null userName is stored as given.
        /// </summary>
        internal DatabaseLevelPermission(string userName, PermissionStatementType permissionType, DatabaseLevelPermissionAction action)
        {
            m_UserName = userName;
            m_Type = permissionType;
            m_Action = action;
        }

        #endregion Constructors

        #region Properties

        public string UserName
        {
            get { return m_UserName; }
        }

        public DatabaseLevelPermissionAction Action
        {
            get { return m_Action; }
        }

        public PermissionStatementType Type
        {
            get { return m_Type; }
        }

        #endregion Properties
    }

    #endregion DatabaseLevelPermission
}
