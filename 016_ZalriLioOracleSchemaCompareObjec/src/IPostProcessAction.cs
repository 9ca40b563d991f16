/*
 * A deferred step run against a database, used to link objects read separately.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    internal interface IPostProcessAction
    {
        void DoAction(ILiveDatabase database);
    }
}
