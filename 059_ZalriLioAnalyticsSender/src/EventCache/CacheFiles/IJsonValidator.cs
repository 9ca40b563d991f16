/*
 * Takes a JSON string and returns a string result from validating it.
 */
namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    public interface IJsonValidator
    {
        string Validate(string json);
    }
}
