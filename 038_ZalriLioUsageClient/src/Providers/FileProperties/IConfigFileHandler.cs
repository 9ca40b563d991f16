/*
 * Get and set contract for named config properties; TryGetProperty signals a missing property
 * through its result.
 */
namespace ZalriLio.Usage.Client.Providers.FileProperties
{
    public interface IConfigFileHandler
    {
        bool TryGetProperty(string propertyName, out object value);
        void SetProperty(string propertyName, object value);
    }
}
