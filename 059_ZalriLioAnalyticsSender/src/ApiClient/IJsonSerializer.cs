/*
 * Converts objects to JSON text and JSON text back into typed objects.
 */
namespace ZalriLio.Analytics.Sender.ApiClient
{
	public interface IJsonSerializer
	{
		string Serialize(object toSerialize);
		T Deserialize<T>(string toDeserialize);
	}
}
