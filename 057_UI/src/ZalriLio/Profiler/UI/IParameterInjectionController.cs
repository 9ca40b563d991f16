/*
 * Contract for showing a message, handling command-line arguments, loading a project from bytes,
 * and a no-op call.
 */
namespace ZalriLio.Profiler.UI {
	public interface IParameterInjectionController {
        void ShowMessage(string message);
        void DealWithCommandLineArgs(string[] args);
        void LoadProject(byte[] projectBytes);
        void NoOp();
    }
}
