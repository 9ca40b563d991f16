/*
 * Returns a configuration by name through a string indexer.
 */
namespace Reflector
{
    public interface IConfigurationManager
    {
        IConfiguration this[string name] { get; }
    }
}
