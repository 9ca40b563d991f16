/*
 * Holds one SQL batch's text together with flags describing how it is executed: whether it
 * repeats, whether it is a marker, whether an extra CRLF must follow it and whether it cancels all
 * repetition. Only code in the same assembly can create a Batch or change it. Changes go through
 * the internal setters or the older Set methods, which write the same fields.
 */
namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>A piece of SQL to be run multiple times</summary>
    public class Batch
    {
        private string m_Contents;
        private bool m_Repeating;
        private bool m_Marker;
        private bool m_ExtraCRLF;
        private bool m_CancelAllRepeating;

        /// <summary>
        /// Stores the arguments as given with no checks, so contents may be null.
        /// </summary>
        internal Batch(string contents, bool repeating, bool marker, bool extraCRLF, bool cancelAllRepeating)
        {
            m_Contents = contents;
            m_Repeating = repeating;
            m_Marker = marker;
            m_ExtraCRLF = extraCRLF;
            m_CancelAllRepeating = cancelAllRepeating;
        }

        /// <summary>If true then needs an extra CRLF at the end</summary>
        public bool ExtraCRLF
        {
            get { return m_ExtraCRLF; }
        }

        public bool Marker
        {
            get { return m_Marker; }
            internal set { m_Marker = value; }
        }

        public bool Repeating
        {
            get { return m_Repeating; }
            internal set { m_Repeating = value; }
        }

        public bool CancelAllRepeating
        {
            get { return m_CancelAllRepeating; }
            internal set { m_CancelAllRepeating = value; }
        }

        public string Contents
        {
            get { return m_Contents; }
            internal set { m_Contents = value; }
        }
        
        /// <summary>
        /// Each of these obsolete methods writes the same field as the matching internal property
        /// setter, so either path gives the same result.
        /// </summary>
        [System.Obsolete("Please use the Marker property instead", false)]
        internal void SetMarker(bool value)
        {
            m_Marker = value;
        }
        
        [System.Obsolete("Please use the Repeating property instead", false)]
        internal void SetRepeating(bool value)
        {
            m_Repeating = value;
        }
        
        [System.Obsolete("Please use the CancelAllRepeating property instead", false)]
        internal void SetCancelAllRepeating(bool value)
        {
            m_CancelAllRepeating = value;
        }
        
        [System.Obsolete("Please use the Contents property instead", false)]
        internal void SetContents(string value)
        {
            m_Contents = value;
        }
    }
}
