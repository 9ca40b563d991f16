/*
 * Signature for building a payload data source from a factory and an error callback.
 */
namespace ZalriLio.Usage.Client.Payload
{
    internal delegate IPayloadDataSource DataSourceConstructor(
        IPayloadDataSourceFactory factory,
        OnDataError onError);
}
