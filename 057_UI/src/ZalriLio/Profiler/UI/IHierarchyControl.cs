/*
 * Declares a resettable panel that displays a content object and exposes a state object.
 */
namespace ZalriLio.Profiler.UI {
    public interface IHierarchyControl : IPanelControl {
        void Display(object content);
        object State {get;}
    }
}
