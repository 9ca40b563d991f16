namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    // Identity is supposed to go over 256 short
    // inline Int16SQLVariant doesn't support it > need to get rid of inline IDs altogether
    internal sealed class IdentifierGenerator
    {
        /// <summary>
        /// Ids start at 65537, above the 16-bit range, and rise by one per call with no overflow
        /// check.
        /// </summary>
        private int m_CurrentID = 65537;

        internal int GetNewIdentifier()
        {
            return m_CurrentID++;
        }
    }
}
