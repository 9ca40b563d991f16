/*
 * Startup command source with a more-commands flag and a next-command string.
 */
namespace Reflector
{
    internal interface IStartupCommands
    {
        bool HasMoreCommands { get; }

        string NextCommand { get; }
    }
}
