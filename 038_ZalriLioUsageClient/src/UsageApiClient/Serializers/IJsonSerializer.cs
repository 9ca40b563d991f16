/*
 * Turns any object into a JSON string for the usage API client.
 */
namespace ZalriLio.Usage.Client.UsageApiClient.Serializers
{
    internal interface IJsonSerializer
    {
        string Serialize(object target);
    }
}
