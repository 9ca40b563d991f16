/*
 * Immutable holder of a name and a client version string, both fixed at construction.
 */
namespace ZalriLio.Oracle.Utils
{
    internal class Home
    {
        public Home(string name, string clientVersion)
        {
            Name = name;
            ClientVersion = clientVersion;
        }

        public string Name { get; }

        public string ClientVersion { get; }
    }
}
