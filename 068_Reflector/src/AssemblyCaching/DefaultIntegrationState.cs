/*
 * An integration command that always reports itself enabled and calls Startup.Run when executed.
 */
using DebuggerIntegration;
using AppSupport;

namespace AssemblyCaching {
    internal class DefaultIntegrationState : IIntegrationCommand {
        public CommandState GetState() {
            return CommandState.Enabled;
        }

        public void Execute() {
            Startup.Run();
        }
    }
}
