/*
 * Maps a data source kind to a new instance and hands it the error callback.
 */
namespace ZalriLio.Usage.Client.Payload
{
    public interface IPayloadDataSourceFactory
    {
        IPayloadDataSource CreateDataSource(DataSourceType dataSourceType, OnDataError onError);
    }
}
