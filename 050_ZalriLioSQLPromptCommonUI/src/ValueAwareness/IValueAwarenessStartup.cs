/*
 * Single hook called at startup for value awareness.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness {
    public interface IValueAwarenessStartup {
        void OnStartup();
    }
}
