/*
 * Declares a resettable panel that displays whatever content object it is given.
 */
namespace ZalriLio.Profiler.UI {
    public interface ICallStackControl : IPanelControl {
        void Display(object content);
    }
}
