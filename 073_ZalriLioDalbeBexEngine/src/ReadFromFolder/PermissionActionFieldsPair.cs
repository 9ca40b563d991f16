namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// Keep track of both the level of permission and a collection of fields that have separate permission
    /// levels. Level determines the default permission level (Grant/Revoke/Deny) and the fields are ones with
    /// permission levels that differ from this default level.
    /// </summary>
    internal class PermissionActionFieldsPair
    {
        /// <summary>
        /// Level is the default for the action; fields listed here differ from it.
        /// </summary>
        private readonly PermissionLevel m_PermissionLevel;
        private readonly Fields m_PermissionFields;

        /// <summary>
        /// Fields stays null with this constructor, so callers of Fields must allow for null.
        /// </summary>
        internal PermissionActionFieldsPair(PermissionLevel level)
        {
            m_PermissionLevel = level;
        }

        internal PermissionActionFieldsPair(PermissionLevel level, Fields fields)
        {
            m_PermissionLevel = level;
            m_PermissionFields = fields;
        }

        internal PermissionLevel Level
        {
            get
            {
                return m_PermissionLevel;
            }
        }

        internal Fields Fields
        {
            get
            {
                return m_PermissionFields;
            }
        }
    }
}
