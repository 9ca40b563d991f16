/*
 * Session and Transaction durations for temporary data; Session is zero.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum TemporaryDataDuration
    {
        Session,
        Transaction
    }
}
