/*
 * Single-method contract through which each data source returns its collected payload data.
 */
namespace ZalriLio.Usage.Client.Payload
{
    public interface IPayloadDataSource
    {
        PayloadData GetData();
    }
}
