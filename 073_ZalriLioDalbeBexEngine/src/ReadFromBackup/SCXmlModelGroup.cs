namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Class representing an SC XML model group
    /// </summary>
    internal sealed class SCXmlModelGroup
    {
        /// <summary>
        /// Holds the compositor exactly as stored, a single character. No mapping to a sequence,
        /// choice or all element takes place here.
        /// </summary>
        private readonly char m_Compositor;

        /// <summary>
        /// Constructor for SC XML model group
        /// </summary>
        /// <param name="reader">The database reader in use</param>
        internal SCXmlModelGroup(DatabaseHelperResultSet reader)
        {
            // The compositor column is read as one character.
            m_Compositor = DatabaseHelperResultSet.GetChar(reader, "compositor", true, '\0');
        }

        /// <summary>
        /// The compositor of the model group
        /// </summary>
        internal char Compositor
        {
            get { return m_Compositor; }
        }
    }
}
