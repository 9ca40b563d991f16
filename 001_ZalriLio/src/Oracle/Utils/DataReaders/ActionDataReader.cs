/*
 * Wraps an IDataReader so a caller-supplied callback sees each record as it is read. Every Read
 * that returns true passes CurrentRecord to the action before returning, and a Read past the end
 * calls nothing.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace ZalriLio.Oracle.Utils.DataReaders
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ActionDataReader : DataReaderWrapper
    {
        private readonly Action<IDataRecord> m_ReadAction;

        public ActionDataReader(IDataReader wrapperReader, Action<IDataRecord> readAction) : base(wrapperReader)
        {
            if (readAction == null)
                throw new ArgumentNullException("readAction");
            m_ReadAction = readAction;
        }

        public override bool Read()
        {
            var result = base.Read();
            if (result)
                m_ReadAction(CurrentRecord);
            return result;
        }
    }
}
