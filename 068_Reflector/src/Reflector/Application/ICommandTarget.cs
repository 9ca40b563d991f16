/*
 * Executes a command by name and answers a boolean status query for it.
 */
using Reflector;

namespace Reflector.Application
{
    interface ICommandTarget
    {
        void Execute(string commandName);
        bool QueryStatus(string commandName);
    }
}
