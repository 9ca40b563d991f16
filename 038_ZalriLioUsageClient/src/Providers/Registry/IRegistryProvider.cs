/*
 * Reads and writes named string values, with separate methods for the current-user and
 * local-machine scopes.
 */
namespace ZalriLio.Usage.Client.Providers.Registry
{
    internal interface IRegistryProvider
    {
        string GetValueCurrentUser(string name);
        string GetValueLocalMachine(string name);
        void SetValueCurrentUser(string name, string value);
        void SetValueLocalMachine(string name, string value);
    }
}
