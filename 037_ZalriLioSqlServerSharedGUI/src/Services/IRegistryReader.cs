/*
 * Reads a value of type T from a named registry key and value.
 */
using ZalriLio.SqlServer.SharedGUI;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IRegistryReader<out T>
    {
        T ReadFrom(string registryKey, string registryValue);
    }
}
