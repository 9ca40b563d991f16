namespace ZalriLio.SQLDataCompare.Engine.NativeSQLReader
{
    using System;

    /// <summary>
    /// An ODBC handle of one type; disposing frees it once.
    /// </summary>
    internal sealed class NativeSQLHandle : IDisposable
    {
        internal IntPtr m_Handle;
        private readonly short m_HandleType;

        internal NativeSQLHandle(short handleType, IntPtr handle)
        {
            m_HandleType = handleType;
            m_Handle = handle;
        }

        internal short HandleType
        {
            get { return m_HandleType; }
        }

        internal bool IsValid
        {
            get { return m_Handle != IntPtr.Zero; }
        }

        public void Dispose()
        {
            if (IsValid)
            {
                NativeSQLServerBindings.SQLFreeHandle(m_HandleType, m_Handle);
                m_Handle = IntPtr.Zero;
            }
        }
    }
}
